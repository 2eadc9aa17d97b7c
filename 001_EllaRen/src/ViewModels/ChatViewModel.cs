/*
 * Drives the chat screen: it loads stored chat messages into time groups, sends typed messages,
 * answers driver messages, opens checklists and reports which messages the user has seen.
 * SyncChatMessagesAsync reads messages from JalmetecRemoteStorage on initialization, on each
 * appearance and whenever storage publishes ChatMessagesChanged while the view is shown.
 * UpdateReadConfirmationQueue takes the index of the last visible item and collects unread ids
 * under a lock. A one-second timer, created in OnViewAppearing and disposed in OnViewDisappearing,
 * drains that queue into ConfirmReadMessages. Sending is allowed only while the current account
 * has a shift.
 */
using EllaRen.Extensions;
using EllaRen.Models.Chat;
using EllaRen.Resources;
using EllaRen.Services.Keyboard;
using MDTWeb.Handlers;
using MDTWeb.Models.Chat;
using ChatMessageModel = EllaRen.Models.Chat.ChatMessageModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Input;
using Xamarin.Forms;

namespace EllaRen.ViewModels
{
    public class ChatViewModel : Base.BaseViewModel
    {
        /// <summary>
        /// Quiet period after the last queue update before the collected read confirmations are
        /// sent; each UpdateReadConfirmationQueue call restarts it.
        /// </summary>
        private const int SendReadConfirmationQueueDelay = 1000; //ms
        private readonly IChatMessageHandler chatMessageHandler;
        private readonly Services.Device.IDeviceService deviceService;
        /// <summary>
        /// Ids of unread driver messages and checklists waiting to be confirmed. The command adds
        /// to it and the timer thread drains it, so every access takes a lock on this list; it may
        /// hold duplicates.
        /// </summary>
        private readonly List<int> readConfirmationIdsQueue;
        private readonly IKeyboardService keyboardService;
        private readonly Services.Notifications.INotificationService notificationService;

        /// <summary>
        /// Exists only while the view is shown; while it is null, UpdateReadConfirmationQueue does
        /// nothing.
        /// </summary>
        private Timer readConfirmationQueueSendTimer;
        private bool sendChatEnabled;
        private string typedMessage;

        public ChatViewModel(IChatMessageHandler chatMessageHandler, Services.Device.IDeviceService deviceService)
        {
            readConfirmationIdsQueue = new List<int>();
            ChatMessageGroups = new ChatMessageGroupCollection();

            this.chatMessageHandler = chatMessageHandler;
            this.deviceService = deviceService;

            keyboardService = PlatformDependencyContainer.GetKeyboardService();

            SendChatMessageCommand = new Command(async () => await SendChatMessage());
            RespondToDriverMessageCommand = new Command<MDTWeb.Models.Chat.DriverResponseOption>(async (selectedResponse) => await RespondToDriverMessage(selectedResponse));
            OpenCheckListCommand = new Command<DriverCheckListModel>(OpenCheckList);
            UpdateReadConfirmationQueueCommand = new Command<int>(UpdateReadConfirmationQueue);

            // Starts from the current account and follows later UserAccountChanged messages; a
            // null account or a null ShiftId disables sending.
            SendChatEnabled = App.UserAccount?.ShiftId != null;

            MessagingCenter.Subscribe<Xamarin.Forms.Application, MDTWeb.Models.UserAccount>(this, Base.MessageKeys.UserAccountChanged, (app, userAccount) =>
            {
                SendChatEnabled = userAccount?.ShiftId != null;
            });

            notificationService = PlatformDependencyContainer.GetNotificationService();
        }

        public ChatMessageGroupCollection ChatMessageGroups { get; }

        public ICommand SendChatMessageCommand { get; }
        public ICommand RespondToDriverMessageCommand { get; }
        public ICommand UpdateReadConfirmationQueueCommand { get; }
        public ICommand OpenCheckListCommand { get; }

        public string TypedMessage
        {
            get => typedMessage;
            set => SetPropertyAndNotifyChanged(ref typedMessage, value);
        }

        /// <summary>
        /// True if the user is on a shift and the chat controls should be enabled.
        /// </summary>
        public bool SendChatEnabled
        {
            get => sendChatEnabled;
            set
            {
                // Clears the draft only when the value actually changes to false, so losing the
                // shift discards unsent text; enabling leaves the text untouched.
                if (SetPropertyAndNotifyChanged(ref sendChatEnabled, value) && !value)
                {
                    TypedMessage = string.Empty;
                }
            }
        }

        protected async Task SyncChatMessagesAsync()
        {
            EventLogger?.LogEvent(nameof(SyncChatMessagesAsync));

            // Publishes the current UTC time under UpdateChatMessagesLastReceived before the
            // storage read.
            MessagingCenter.Send(this, Base.MessageKeys.UpdateChatMessagesLastReceived, DateTime.UtcNow);

            var chatMessages = await App.JalmetecRemoteStorage.GetChatAsync();
            // Sorted by Id before grouping. Driver messages and checklists get their own model
            // types, and any other type becomes a plain ChatMessageModel; checklist models get
            // this view model as ParentBindingContext.
            var chatMessageModels = chatMessages.OrderBy(it => it.Id).Select(it =>
            {
                if (it.ChatMessageType == MDTWeb.Enums.ChatMessageType.DriverMessage)
                {
                    return new DriverMessageModel(it);
                }
                else if (it.ChatMessageType == MDTWeb.Enums.ChatMessageType.DriverCheckList)
                {
                    return new DriverCheckListModel(it)
                    {
                        ParentBindingContext = this
                    };
                }

                return new ChatMessageModel(it);
            }).ToList();

            // The grouped collection is bound to the view, so it is changed on the main thread;
            // the property change is raised only when InsertMessages reports a change.
            deviceService.BeginInvokeOnMainThread(() =>
            {
                if (ChatMessageGroups.InsertMessages(chatMessageModels))
                {
                    EventLogger?.LogEvent(nameof(ChatViewModel) + " receivedNewMessage");

                    NotifyPropertyChanged(nameof(ChatMessageGroups));
                }
            });
        }

        public async Task SendChatMessage()
        {
            if (string.IsNullOrWhiteSpace(TypedMessage)) return;

            if (deviceService.RuntimePlatform == Device.iOS)
            {
                keyboardService.HideKeyboard();
            }

            // The text is copied and the box cleared before the await, so the user can type again
            // at once; on failure the toast is shown but the copied text is not put back.
            var sentMessage = TypedMessage;
            TypedMessage = string.Empty; //Clear the input early

            SolneTor.Rest.RestResponse<SolneTor.Rest.Empty> sendChatResponse = null;

            try
            {
                sendChatResponse = await chatMessageHandler.SendChatMessage(App.MDTClient, sentMessage);
            }
            catch (Exception ex)
            {
                Logger.Error("Could not send chat", ex);
            }

            // A thrown exception leaves the response null, so that case also ends up here.
            if (sendChatResponse == null || sendChatResponse.HasError)
            {
                ToastService.LongAlert(AppResources.SendChatFailed);
            }

            // Logged whether or not the send worked; ShiftId is -1 when there is no account, and
            // ErrorMessage is null when the call threw.
            var eventParams = new Dictionary<string, object>
            {
                { nameof(App.UserAccount.ShiftId), App.UserAccount?.ShiftId ?? -1 },
                { nameof(sendChatResponse.ErrorMessage), sendChatResponse?.ErrorMessage }
            };

            EventLogger?.LogEvent(nameof(SendChatMessage), eventParams);
        }

        protected async Task ConfirmReadMessages(int[] messageIds)
        {
            Logger.Debug("ConfirmReadMessages " + string.Join(", ", messageIds));
            // An empty batch makes no server call.
            if (!messageIds.Any()) return;

            SolneTor.Rest.RestResponse<SolneTor.Rest.Empty> response = null;
            try
            {
                response = await chatMessageHandler.ConfirmRead(App.MDTClient, messageIds);
            }
            catch (Exception ex)
            {
                Logger.Error("Could not confirm read", ex);
            }

            // After a thrown exception or a server error nothing is marked read locally, and the
            // ids are not queued again here.
            if (response != null)
            {
                var hasError = response.HasError;
                Logger.Debug($"{nameof(ConfirmReadMessages)} restresponse has error? {hasError}");

                if (!hasError)
                {
                    // Once the server accepts the batch, marks as read the sent ids and the unread
                    // messages that are never confirmed (chat messages); driver messages and
                    // checklists left out of the batch wait for their own confirmation.
                    var readIds = (await App.JalmetecRemoteStorage.GetChatAsync()).Where(it => !it.ReadTime.HasValue &&
                        (messageIds.Contains(it.Id) || (it.ChatMessageType != MDTWeb.Enums.ChatMessageType.DriverMessage && it.ChatMessageType != MDTWeb.Enums.ChatMessageType.DriverCheckList)));

                    App.JalmetecRemoteStorage.UpdateChatMessagesRead(readIds);
                }
            }
        }

        protected async Task RespondToDriverMessage(MDTWeb.Models.Chat.DriverResponseOption selectedResponse)
        {
            if (selectedResponse == null) return;

            // Waits for the button animation, then selects the answer and locks the other
            // responses before the call.
            await Task.Delay(ButtonRippleEffectDelay);
            selectedResponse.IsSelected = true;

            var chatModel = ChatMessageGroups.GetMessage(selectedResponse.MessageId) as DriverMessageModel;
            if (chatModel != null)
            {
                chatModel.DisableResponses = true;
            }

            SolneTor.Rest.RestResponse<SolneTor.Rest.Empty> result = null;
            try
            {
                Logger.Debug($"{nameof(RespondToDriverMessageCommand)} : {selectedResponse.MessageId} {selectedResponse.Message}");
                result = await chatMessageHandler.RespondToDriverMessage(App.MDTClient, selectedResponse.MessageId);
            }
            catch (Exception ex)
            {
                Logger.Error("Could not respond", ex);
            }

            // Any failure, including an exception, undoes both the selection and the lock so the
            // driver can answer again.
            if (result == null || result.HasError)
            {
                ToastService.LongAlert(AppResources.SendChatFailed);
                if (chatModel != null) chatModel.DisableResponses = false;
                selectedResponse.IsSelected = false;
            }
        }

        public void OpenCheckList(DriverCheckListModel checkListModel)
        {
            if (checkListModel?.ChatMessage == null) return;
            if (checkListModel.ChatMessage.ChatMessageType != MDTWeb.Enums.ChatMessageType.DriverCheckList) return;

            // IsEnabled is turned off around the NavigateTo call and turned back on as soon as
            // that call returns.
            checkListModel.IsEnabled = false;
            NavigationService.NavigateTo<CheckListViewModel>(checkListModel.ChatMessage);
            checkListModel.IsEnabled = true;
        }

        public void UpdateReadConfirmationQueue(int lastVisibleItemIndex)
        {
            // Ignored before OnViewAppearing, after OnViewDisappearing and for a negative index.
            if (readConfirmationQueueSendTimer == null || lastVisibleItemIndex < 0) return;

            // Stop then Start restarts the countdown, so the batch goes out only once no update
            // has come for SendReadConfirmationQueueDelay ms; for example, updates at 0, 400 and
            // 900 ms send at about 1900 ms.
            readConfirmationQueueSendTimer.Stop();
            readConfirmationQueueSendTimer.Start();

            // Only unread driver messages and checklists are queued; other chat messages are
            // marked read by ConfirmReadMessages after any accepted batch.
            var ids = GetItemsToAddToQueue(lastVisibleItemIndex).Where(it =>
            {
                if (it.ChatMessage != null)
                {
                    switch (it.ChatMessage.ChatMessageType)
                    {
                        case MDTWeb.Enums.ChatMessageType.DriverMessage:
                            return !it.ChatMessage.ReadTime.HasValue;
                        case MDTWeb.Enums.ChatMessageType.DriverCheckList:
                            return !it.ChatMessage.ReadTime.HasValue;
                    }
                }

                return false;
            }).Select(it => it.ChatMessage.Id);

            // The query is lazy and AddRange enumerates it inside the lock.
            lock (readConfirmationIdsQueue) readConfirmationIdsQueue.AddRange(ids);
        }

        /// <summary>
        /// Walks the groups as one flat list in which each group takes an index for itself and then
        /// one per message, and returns every message up to the one at lastItemIndex. With groups
        /// A{m1,m2} and B{m3}, index 2 yields m1 and m2. Index 3, which is B's own slot, also takes
        /// m3, the first message after it. An index past the end yields all messages.
        /// </summary>
        protected IEnumerable<ChatMessageModel> GetItemsToAddToQueue(int lastItemIndex)
        {
            var returnVal = new List<ChatMessageModel>();
            int masterIndex = -1;
            foreach (var timeGroup in ChatMessageGroups)
            {
                masterIndex++;

                foreach (var message in timeGroup)
                {
                    masterIndex++;

                    returnVal.Add(message);
                    if (masterIndex >= lastItemIndex)
                    {
                        return returnVal;
                    }
                }
            }

            return returnVal;
        }

        private async void ReadConfirmationQueueSendTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopped first so one quiet period sends one batch, since the timer would otherwise
            // keep repeating. The ids are copied without duplicates and the queue is emptied under
            // the lock, and the server call runs outside it.
            readConfirmationQueueSendTimer?.Stop();
            int[] ids;
            lock (readConfirmationIdsQueue)
            {
                ids = readConfirmationIdsQueue.Distinct().ToArray();
                readConfirmationIdsQueue.Clear();
            }

            await ConfirmReadMessages(ids);
        }

        public override void Initialize(object navigationData)
        {
            // Loads on a background task with IsLoading set around it; OnViewAppearing also starts
            // its own sync.
            Task.Run(async () =>
            {
                IsLoading = true;
                await SyncChatMessagesAsync();
                IsLoading = false;
            });
        }

        public override void OnViewAppearing()
        {
            keyboardService.SetKeyboardMode(KeyboardMode.AdjustResize);

            // Storage changes trigger a fresh sync only while the view is shown;
            // OnViewDisappearing removes this subscription.
            MessagingCenter.Subscribe<SQLite.JalmetecRemoteStorage>(this, Base.MessageKeys.ChatMessagesChanged, async (db) =>
            {
                await SyncChatMessagesAsync();
            });

            // A new timer is created each time the view appears; it is not started here but on the
            // first UpdateReadConfirmationQueue call.
            readConfirmationQueueSendTimer = new Timer(SendReadConfirmationQueueDelay);
            readConfirmationQueueSendTimer.Elapsed += ReadConfirmationQueueSendTimer_Elapsed;

            notificationService?.ClearNotifications(Notifications.NotificationDataKeys.ChatAction);

            // Started without awaiting so the appearance is not held up.
            _ = SyncChatMessagesAsync();

            base.OnViewAppearing();
        }

        public override void OnViewDisappearing()
        {
            keyboardService.SetKeyboardMode(KeyboardMode.AdjustPan);
            MessagingCenter.Unsubscribe<SQLite.JalmetecRemoteStorage>(this, Base.MessageKeys.ChatMessagesChanged);

            // Unhooks and disposes the timer. Ids already queued but not sent stay in the list and
            // go out with the first batch after the view reappears.
            if (readConfirmationQueueSendTimer != null)
            {
                readConfirmationQueueSendTimer.Elapsed -= ReadConfirmationQueueSendTimer_Elapsed;
                readConfirmationQueueSendTimer.Dispose();
                readConfirmationQueueSendTimer = null;
            }

            base.OnViewDisappearing();
        }
    }
}
