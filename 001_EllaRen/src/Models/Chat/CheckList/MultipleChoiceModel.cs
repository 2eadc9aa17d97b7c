/*
 * Models a checklist item answered by picking from options, building ChoiceModel entries from the
 * item's answer options and saved answers. The view toggles options through ToggledCommand, which
 * runs Update to keep the selection consistent and recompute HasRequiredValue.
 * ToDriverCheckListAnswerValues later turns the checked options into answer values.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using MDTWeb.Enums;
using MDTWeb.Models.Chat;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace EllaRen.Models.Chat.CheckList
{
    public class MultipleChoiceModel : CheckListItemModel
    {
        public MultipleChoiceModel(DriverCheckListItem checklistItem) : base(checklistItem)
        {
            if (checklistItem?.AnswerOptions == null)
                return;

            // Default options come first, then the rest by Order. Each option starts checked when
            // a saved answer refers to its id.
            foreach (var choiceModel in checklistItem
                                    .AnswerOptions.OrderByDescending(it => it.IsDefault)
                                    .ThenBy(o => o.Order)
                                    .Select(answerOption => new ChoiceModel(answerOption)))
            {
                if (checklistItem.AnswerValues != null)
                    choiceModel.IsChecked = checklistItem
                        .AnswerValues.Where(it =>
                            it.DriverCheckListAnswerOptionId == choiceModel.Id)
                        .Any();
                AnswerOptions.Add(choiceModel);
                // Update runs here before IsSingleChoice is assigned below, so this first pass
                // over saved answers applies the multi-choice rules.
                Update(choiceModel);
            }

            IsSingleChoice = checklistItem.MessageItemType == MessageItemType.SingleChoice;
            UpdateHasRequiredValue();
            ToggledCommand = new Command<ChoiceModel>(Update);
        }

        private bool isSingleChoice;

        public bool IsSingleChoice
        {
            get => isSingleChoice;
            set => SetPropertyAndNotifyChanged(ref isSingleChoice, value);
        }

        public ObservableCollection<ChoiceModel> AnswerOptions { get; } =
            new ObservableCollection<ChoiceModel>();

        public ICommand ToggledCommand { get; }

        /// <summary>
        /// In single choice, checking an option unchecks all the others. In multiple choice,
        /// checking the default clears every other option, and checking any other option clears the
        /// default. Unchecking the last checked option re-checks the default: with options Default,
        /// A and B and only A checked, unchecking A turns Default back on.
        /// </summary>
        public void Update(ChoiceModel choiceModel)
        {
            if (choiceModel == null)
                return;

            var defaultOption = AnswerOptions.FirstOrDefault(it => it.IsDefaultOption);

            if (choiceModel.IsChecked)
            {
                if (isSingleChoice)
                {
                    AnswerOptions.Where(it => it.Id != choiceModel.Id).ForEach(it => it.IsChecked = false);
                }
                else if (choiceModel.IsDefaultOption)
                {
                    AnswerOptions.Where(it => !it.IsDefaultOption).ForEach(it => it.IsChecked = false);
                }
                else if (defaultOption != null)
                {
                    defaultOption.IsChecked = false;
                }
            }
            else if (!AnswerOptions.Any(it => it.IsChecked) && defaultOption != null)
            {
                defaultOption.IsChecked = true;
            }
            UpdateHasRequiredValue();
        }

        private void UpdateHasRequiredValue()
        {
            HasRequiredValue = AnswerOptions.Any(it => it.IsChecked);
        }

        /// <summary>
        /// Yields one answer value per checked option, tagged with this item's Id and the option's
        /// id. The sequence is evaluated lazily.
        /// </summary>
        public override IEnumerable<DriverCheckListAnswerValue> ToDriverCheckListAnswerValues()
        {
            return AnswerOptions.Where(it => it.IsChecked)
                .Select(it => new DriverCheckListAnswerValue
                {
                    AnswerValue = it.Message,
                    DriverCheckListItemId = Id,
                    DriverCheckListAnswerOptionId = it.Id
                });
        }
    }
}
