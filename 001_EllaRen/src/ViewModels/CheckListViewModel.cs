/*
 * Walks the driver through one checklist message step by step and submits the answers. Initialize
 * turns each checklist item into an item model chosen by its type and appends a final step.
 * PreviousStep and NextStep move CurrentPosition, whose setter also updates CurrentStep. Send
 * gathers answers from every step and posts them. It then stores the message with its Submitted
 * flag and returns to the previous page on success.
 */
using EllaRen.Models.Chat.CheckList;
using MDTWeb.Handlers;
using MDTWeb.Models.Chat;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace EllaRen.ViewModels
{
    public class CheckListViewModel : Base.BaseViewModel
    {
        private readonly IChatMessageHandler chatMessageHandler;

        public ObservableCollection<CheckListItemModel> CheckListItemModels { get; } = new ObservableCollection<CheckListItemModel>();

        private ChatMessage checkList;
        public ChatMessage CheckList
        {
            get => checkList;
            set => SetPropertyAndNotifyChanged(ref checkList, value);
        }

        private CheckListItemModel currentStep;
        public CheckListItemModel CurrentStep
        {
            get => currentStep;
            set => SetPropertyAndNotifyChanged(ref currentStep, value);
        }

        /// <summary>
        /// Setting the position also sets CurrentStep from the list, so a value outside the list
        /// would throw; PreviousStep and NextStep keep it in range.
        /// </summary>
        private int currentPosition;
        public int CurrentPosition
        {
            get => currentPosition;
            set
            {
                SetPropertyAndNotifyChanged(ref currentPosition, value);
                CurrentStep = CheckListItemModels[currentPosition];
            }
        }

        public CheckListViewModel(IChatMessageHandler chatMessageHandler)
        {
            this.chatMessageHandler = chatMessageHandler;
            PreviousStepCommand = new Command(PreviousStep);
            NextStepCommand = new Command(NextStep);
            SendCommand = new Command(async () => await Send());
        }

        public ICommand PreviousStepCommand { get; }
        public ICommand NextStepCommand { get; }
        public ICommand SendCommand { get; }

        public override void Initialize(object navigationData)
        {
            // Only a ChatMessage of checklist type is accepted; anything else leaves the page with
            // no steps.
            if (!(navigationData is ChatMessage chatMessage)) return;
            if (chatMessage.ChatMessageType != MDTWeb.Enums.ChatMessageType.DriverCheckList) return;

            CheckList = chatMessage;

            // Items are shown in AnswerId order; item types other than the four handled get no
            // step.
            var checkListItems = CheckList.DriverCheckListItems.OrderBy(cl => cl.AnswerId).ToList();
            checkListItems.ForEach(it =>
            {
                CheckListItemModel itemModel = null;
                switch (it.MessageItemType)
                {
                    case MDTWeb.Enums.MessageItemType.SingleChoice:
                    case MDTWeb.Enums.MessageItemType.MultipleChoice:
                        itemModel = new MultipleChoiceModel(it);
                        break;
                    case MDTWeb.Enums.MessageItemType.NumericInput:
                        itemModel = new NumericCheckListItemModel(it);
                        break;
                    case MDTWeb.Enums.MessageItemType.FreeInput:
                        itemModel = new InputCheckListItemModel(it);
                        break;
                    default:
                        break;
                }

                if (itemModel != null)
                {
                    itemModel.ParentBindingContext = this;
                    CheckListItemModels.Add(itemModel);
                }
            });

            // The final step is always last, so the list is never empty and index 0 exists below.
            CheckListItemModels.Add(new FinalCheckListModel());

            // CurrentPosition keeps its default of 0 here, so it matches this step.
            CurrentStep = CheckListItemModels[0];
        }

        private void PreviousStep()
        {
            if (CurrentPosition > 0)
            {
                CurrentPosition--;
            }
        }

        private void NextStep()
        {
            // Moves forward only while there is a later step and the current one has its required
            // value; for example, with three items plus the final step, positions run from 0 to 3.
            if (CurrentPosition < CheckListItemModels.Count - 1 && CurrentStep.HasRequiredValue)
            {
                CurrentPosition++;
            }
        }

        public async Task Send()
        {
            // IsLoading guards against a second send while one is running, set before the ripple
            // delay so a second tap within it is turned away too.
            if (IsLoading) return;

            IsLoading = true;

            await Task.Delay(ButtonRippleEffectDelay);

            SolneTor.Rest.RestResponse<SolneTor.Rest.Empty> result = null;
            // Answers are written onto the message before the call, so the stored copy keeps them
            // even when sending fails.
            var answerValues = CheckListItemModels.SelectMany(it => it.ToDriverCheckListAnswerValues());
            CheckList.SetAnswerValues(answerValues);

            try
            {
                result = await chatMessageHandler.RespondToCheckListMessage(App.MDTClient, CheckList.Id, answerValues);
            }
            catch (Exception ex)
            {
                Logger.Error("Could not respond", ex);
            }

            // A thrown exception and a server error both count as failure; either way the message
            // is saved through UpdateChatMessage with Submitted matching the outcome.
            var success = result != null && !result.HasError; 
            CheckList.Submitted = success;

            await App.JalmetecRemoteStorage.UpdateChatMessage(CheckList);

            // Cleared before leaving the page or showing the toast, so a failed send can be
            // retried.
            IsLoading = false;

            if (success)
            {
                await NavigationService.PopAsync();
            }
            else
            {
                ToastService.LongAlert(Resources.AppResources.SendCheckListFailed);
            }
        }
    }
}
