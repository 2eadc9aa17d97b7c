using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using EllaRen.Models.Chat;
using EllaRen.Models.Chat.CheckList;
using EllaRen.Tests.Storage;
using EllaRen.ViewModels;
using EllaRen.Views.Custom;
using MDTWeb.Enums;
using MDTWeb.Handlers;
using MDTWeb.Models.Chat;
using ChatMessageModel = EllaRen.Models.Chat.ChatMessageModel;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xunit;

namespace EllaRen.Tests.Jobs
{
    /// <summary>Jobs 8-9: chat, answers, read confirmations, checklists, push chat.</summary>
    [Collection(DataFolder.Name)]
    public class ChatJobsTests
    {
        /// <summary>
        /// The rendered row of the checklist message; its appearance shows that the default
        /// account's chat has fully loaded.
        /// </summary>
        const string Checklist = "[4] Checklist | Voertuigcontrole";

        static string Run(string line) => AppSession.Run(line);

        static string WaitFor(Func<string, bool> until, string command = "show") => AppSession.WaitFor(until, command);

        /// <summary>
        /// The steps run in order: reset, start, clear the local chat, sign in, then open the chat
        /// through the drawer item at index 1. Only the default account waits for the checklist
        /// row; for any other account the chat view alone is awaited.
        /// </summary>
        static string OpenChat(string user = "ella", string password = "Welkom01!")
        {
            AppSession.ResetServer();
            AppSession.Start();
            // The database stays the process's (as on the phone), while the reset backend hands out its ids again.
            ViewModelLocator.Resolve<EllaRen.SQLite.IJalmetecRemoteDbConnection>().ClearChatMessages(0).GetAwaiter().GetResult();
            AppSession.SignIn(user, password);
            Run("select DrawerMenuItemsListView 1");
            return WaitFor(s => s.Contains("(ChatView)") && (user != "ella" || s.Contains(Checklist)));
        }

        /// <summary>What the Android head does with a chat data notification.</summary>
        static async Task PushChat() =>
            await ViewModelLocator.Resolve<IChatMessageHandler>().GetChatMessages(App.MDTClient, await App.JalmetecRemoteStorage.GetLastUpdatedAsync());

        /// <summary>The backend's messages for ella, asked beside the app; with text, first sends it as ella.</summary>
        static async Task<List<ChatMessage>> Backend(string send = null)
        {
            // Signs in with the password grant as the default account. It then sends the bearer
            // token and the same device-token header the app session registers, so its reads and
            // sends concern that account's chat.
            using var http = new HttpClient { BaseAddress = new Uri(AppSession.Url) };
            var token = await http.PostAsync("/MDTWeb/token", new FormUrlEncodedContent(new Dictionary<string, string>
                { ["grant_type"] = "password", ["username"] = "ella", ["password"] = "Welkom01!" }));
            var access = JsonConvert.DeserializeAnonymousType(await token.Content.ReadAsStringAsync(), new { access_token = "" }).access_token;
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", access);
            http.DefaultRequestHeaders.Add(MDTWeb.Service.MDTWebClient.DeviceTokenKey, AppSession.DeviceToken);
            if (send != null)
                (await http.PostAsync("/MDTWeb/api/chat/send", new StringContent(JsonConvert.SerializeObject(new { Message = send }), Encoding.UTF8, "application/json"))).EnsureSuccessStatusCode();
            return JsonConvert.DeserializeObject<List<ChatMessage>>(await http.GetStringAsync("/MDTWeb/api/chat/messages"));
        }

        /// <summary>
        /// Single throws unless exactly one stored message has the id, so a missing or duplicated
        /// message fails the test.
        /// </summary>
        static async Task<ChatMessage> Stored(int id) => (await App.JalmetecRemoteStorage.GetChatAsync()).Single(m => m.Id == id);

        /// <summary>
        /// Reads the drawer page's left icon on the main thread. The read-confirmation test checks
        /// that it switches between the badge and plain icons.
        /// </summary>
        static string HamburgerIcon() => AppSession.Host.MainThread.Invoke(() => AppSession.Host.VisiblePages.OfType<CustomMasterDetailPage>().Single().LeftIcon);

        [Fact]
        public async Task ChatShowsTheStoredMessagesInTimeGroups()
        {
            var shown = OpenChat();

            // Expects two day headers, with rows 0-1 under the first and rows 2-4 under the
            // second. Row 2 is already confirmed, row 3 offers its answer button, and row 4 is the
            // checklist with a fill-in button.
            Assert.Matches(@"-- \w+\s+\[0\] Goedemorgen Ella.*\s+\[1\] Begrepen.*\s+-- \w+\s+\[2\] Bevestig.*\| Confirmed\s+" +
                @"\[3\] Kun je om 14:00.*\| \[Ja, ik ben er\]\s+\[4\] Checklist \| Voertuigcontrole \| .* \| \[Fill in\]", shown);
            // Stored message 5 is the checklist: it has four items, and item 11 defaults to its
            // "Ja" option. Message 4 has one response option and message 3 one driver response.
            Assert.Equal(4, (await Stored(5)).DriverCheckListItems.Count);
            Assert.Equal("Ja", (await Stored(5)).DriverCheckListItems.Single(i => i.Id == 11).AnswerOptions.Single(o => o.IsDefault).AnswerOption);
            Assert.Equal("Ja, ik ben er", (await Stored(4)).ResponseOptions.Single().Message);
            Assert.Single((await Stored(3)).DriverResponses);
        }

        [Fact]
        public async Task SendStoresTheMessageAtTheBackendAndTheChatShowsIt()
        {
            OpenChat();
            // A whitespace-only entry is sent first. The backend then lists only the seeded sent
            // message and the new one, so the blank send left nothing there.
            Run("enter newMessageEntry  ");
            Run("tap sendMessageButton");
            Run("enter newMessageEntry Hallo centrale");
            Run("tap sendMessageButton");

            Assert.Equal(new[] { "Begrepen, ik rijd die kant op.", "Hallo centrale" },
                (await Backend()).Where(m => m.ChatMessageType == ChatMessageType.SentChatMessage).Select(m => m.Message));
            // The sent message reaches the screen only after a push-style fetch, shown as row 5
            // with a time.
            await PushChat();
            WaitFor(s => Regex.IsMatch(s, @"\[5\] Hallo centrale \| \d\d:\d\d"));
        }

        [Fact]
        public async Task AnsweringADriverMessageSendsItAndLeavesItAnswered()
        {
            OpenChat();
            // Tapping the offered answer posts one driver response to message 4 and removes the
            // answer button at once. The confirmed mark appears only after the next fetch.
            Run("tap ResponseOption");

            Assert.Single((await Backend()).Single(m => m.Id == 4).DriverResponses);
            Assert.DoesNotContain("[Ja, ik ben er]", Run("show"));
            await PushChat();
            WaitFor(s => Regex.IsMatch(s, @"\[3\] Kun je om 14:00.* \| Confirmed"));
        }

        [Fact]
        public async Task ShownMessagesAreConfirmedReadAndTheUnreadMarksGo()
        {
            // Unlike OpenChat, this stays on the start page after sign-in. That way the drawer can
            // show 2 unread messages and the badge icon before the chat is opened.
            AppSession.ResetServer();
            AppSession.Start();
            await ViewModelLocator.Resolve<EllaRen.SQLite.IJalmetecRemoteDbConnection>().ClearChatMessages(0);
            AppSession.SignIn();
            Assert.Contains("[1] Messages | 2", WaitFor(s => s.Contains("[1] Messages | 2")));
            Assert.Equal("hamburger_badge.png", HamburgerIcon());

            Run("select DrawerMenuItemsListView 1");
            // Opening the chat confirms the shown messages, and the drawer's unread count is gone
            // once the checklist row is rendered.
            Assert.Matches(@"\[1\] Messages\r?\n", WaitFor(s => !s.Contains("[1] Messages |") && s.Contains(Checklist)));

            // The plain icon returns, and every message has a read time both in the local store
            // and at the backend.
            Assert.Equal("hamburger.png", HamburgerIcon());
            Assert.All(await App.JalmetecRemoteStorage.GetChatAsync(), m => Assert.NotNull(m.ReadTime));
            Assert.All(await Backend(), m => Assert.NotNull(m.ReadTime));
        }

        [Fact]
        public async Task AChecklistIsFilledInStepByStepAndSent()
        {
            OpenChat();
            // Item 0 opens with its default answer on.
            Run("tap fillInCheckListButton");
            Assert.Contains("[0] Banden in orde? | Ja | answerToggleButton_On | Nee | answerToggleButton_Off", Run("show"));
            // Tapping the button shown as off picks the other option, which the backend later
            // receives as "Nee". On item 1 nothing is chosen yet, so Next is disabled. Going back
            // shows the first item kept the changed answer.
            Run("tap answerToggleButton_Off");
            Run("tap checkListNextButton");
            Assert.Contains("button checkListNextButton: Next (disabled)", Run("show"));
            Run("tap checkListPreviousButton");
            Assert.Contains("[0] Banden in orde? | Ja | answerToggleButton_Off | Nee | answerToggleButton_On", Run("show"));
            Run("tap checkListNextButton");
            // Choosing item 1's option enables Next. The numeric and free-text steps follow, and
            // the four answers reach the backend in item order.
            Run("tap answerToggleButton_Off");
            Run("tap checkListNextButton");
            Run("enter numericInputEntry 12345");
            Run("tap checkListNextButton");
            Run("enter freeInputEditor Alles goed");
            Run("tap checkListNextButton");
            // A double tap: the second lands within the first's ripple delay and is turned away.
            AppSession.Host.MainThread.Invoke(() =>
            {
                // Both Execute calls run in one main-thread turn, so the second arrives while the
                // first is still in progress.
                var send = ((CheckListViewModel)AppSession.Host.VisiblePage.BindingContext).SendCommand;
                send.Execute(null);
                send.Execute(null);
            });

            // Exactly one send must succeed: no failure toast appears, and both the stored and the
            // backend checklist are submitted with one value per item.
            Assert.Contains("[4] Checklist | Voertuigcontrole | ", WaitFor(s => s.Contains("Checklist sent")));
            Assert.DoesNotContain("could not be sent", Run("show"));
            Assert.True((await Stored(5)).Submitted);
            var sent = (await Backend()).Single(m => m.Id == 5);
            Assert.True(sent.Submitted);
            Assert.Equal(new[] { "Nee", "Verbanddoos", "12345", "Alles goed" }, sent.DriverCheckListItems.Select(i => i.AnswerValues.Single().AnswerValue));
        }

        [Fact]
        public async Task APushedChatNotificationShowsTheNewMessageInTheOpenChat()
        {
            OpenChat();
            // Sending from the backend side as the same account, then fetching through the push
            // path, puts the message into the open chat as row 5.
            await Backend(send: "Vanaf de website");
            await PushChat();

            WaitFor(s => Regex.IsMatch(s, @"\[5\] Vanaf de website \| \d\d:\d\d"));
        }

        [Fact]
        public async Task WithoutAShiftChatIsOffAndFailedSendsGiveTheirToastAndKeepTheirState()
        {
            // The second account has no shift, so its chat entry is disabled with a not-available
            // note. The default account is then used for the failure cases.
            Assert.Contains("entry newMessageEntry: \"\" (Chat is not available) (disabled)", OpenChat("bram", "Welkom02!"));

            OpenChat();
            // Next keeps item 0's default, item 1 gets its option, item 2 gets 7, and the
            // free-input step is skipped, leaving the send page.
            Run("tap fillInCheckListButton");
            Run("tap checkListNextButton");
            Run("tap answerToggleButton_Off");
            Run("tap checkListNextButton");
            Run("enter numericInputEntry 7");
            Run("tap checkListNextButton");
            Run("tap checkListNextButton");
            AppSession.ResetServer();   // the app's tokens are gone: every call fails
            // The failed send shows its toast and stays on the checklist. Locally the message
            // stays unsubmitted but keeps the answers given, with none for the free-input item.
            Assert.Contains("toast: The checklist could not be sent.", Run("tap checkListSendButton"));
            Assert.Contains("(CheckListView)", Run("show"));
            var stored = await Stored(5);
            Assert.False(stored.Submitted);
            Assert.Equal(new[] { "Ja", "Verbanddoos", "7", null }, stored.DriverCheckListItems.OrderBy(i => i.Id).Select(i => i.AnswerValues.SingleOrDefault()?.AnswerValue));

            WaitFor(_ => Run("show").Contains(Checklist), "back");   // an update popup may take the first back
            // With the app's tokens gone, answering and sending a message both fail with the same
            // toast, and the answer button stays shown.
            Assert.Contains("toast: The message could not be sent.", Run("tap ResponseOption"));
            Assert.Contains("[Ja, ik ben er]", Run("show"));
            Run("enter newMessageEntry Hallo");
            Assert.Contains("toast: The message could not be sent.", Run("tap sendMessageButton"));
        }

        /// <summary>
        /// A subclass that exposes the chat view model's protected read-queue walk and read
        /// confirmation to the tests; it is built on the main thread.
        /// </summary>
        class ReadWalk : ChatViewModel
        {
            public ReadWalk() : base(ChatMessageHandler.Instance, ViewModelLocator.Resolve<Services.Device.IDeviceService>()) { }
            /// <summary>
            /// Turns GetItemsToAddToQueue for a last visible row index into the ids of the messages
            /// it would queue.
            /// </summary>
            public IEnumerable<int> Walk(int lastVisibleRow) => GetItemsToAddToQueue(lastVisibleRow).Select(m => m.ChatMessage.Id);
            public Task Confirm(params int[] ids) => ConfirmReadMessages(ids);
        }

        [Fact]
        public async Task AConfirmedBatchMarksOnlyItsOwnMessagesRead()
        {
            AppSession.ResetServer();
            AppSession.Start();
            await ViewModelLocator.Resolve<EllaRen.SQLite.IJalmetecRemoteDbConnection>().ClearChatMessages(0);
            AppSession.SignIn();
            WaitFor(s => s.Contains("[1] Messages | 2"));

            // Confirming message 4 alone must leave message 5 without a read time, both locally
            // and at the backend.
            await AppSession.Host.MainThread.Invoke(() => new ReadWalk()).Confirm(4);
            AppSession.Host.WaitForIdle();

            Assert.NotNull((await Stored(4)).ReadTime);
            Assert.Null((await Stored(5)).ReadTime);
            Assert.Null((await Backend()).Single(m => m.Id == 5).ReadTime);
        }

        /// <summary>
        /// Builds a received message whose send and update times are both the given time.
        /// </summary>
        static ChatMessageModel Message(int id, DateTime sent) =>
            new ChatMessageModel(new ChatMessage { Id = id, MessageType = (int)ChatMessageType.ReceivedChatMessage, LastSendTime = sent, LastUpdated = sent });

        [Fact]
        public void MessagesAreGroupedByDayInOrderAndTheReadWalkCountsTheHeaders()
        {
            // Reading Host runs AppSession's static constructor, so the host and its main thread
            // exist before they are used.
            _ = AppSession.Host;
            var day = new DateTime(2024, 5, 6, 10, 0, 0, DateTimeKind.Utc);
            var walk = AppSession.Host.MainThread.Invoke(() => new ReadWalk());
            // Messages arrive out of day order across two inserts, and the groups still come out
            // one per day, oldest first. InsertMessages returns whether anything changed, and the
            // third insert, with an id already held, returns false.
            Assert.True(walk.ChatMessageGroups.InsertMessages(new List<ChatMessageModel> { Message(5, day), Message(2, day.AddDays(-1)), Message(3, day.AddHours(-2)) }));
            Assert.True(walk.ChatMessageGroups.InsertMessages(new List<ChatMessageModel> { Message(4, day.AddHours(1)), Message(1, day.AddDays(-1)) }));
            Assert.False(walk.ChatMessageGroups.InsertMessages(new List<ChatMessageModel> { Message(4, day) }));

            Assert.Equal(new[] { day.Date.AddDays(-1), day.Date }, walk.ChatMessageGroups.Select(g => g.Id));
            Assert.Equal(new[] { new[] { 1, 2 }, new[] { 3, 4, 5 } }, walk.ChatMessageGroups.Select(g => g.Select(m => m.ChatMessage.Id)));
            // Rows: header 0, 1, 2, header 3, 3 4, 4 5, 5 6.
            Assert.Equal(new[] { 1 }, walk.Walk(1));
            // The walk counts header rows too. Row 4 is message 3, so messages 1 through 3 are
            // queued. Row 6 is the last message, and any row beyond it, such as 40, queues all
            // five.
            Assert.Equal(new[] { 1, 2, 3 }, walk.Walk(4));
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, walk.Walk(6));
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, walk.Walk(40));

            // A driver message fetched again, both times without responses, is no change.
            ChatMessageModel Asked() => new DriverMessageModel(new ChatMessage { Id = 6, MessageType = (int)ChatMessageType.DriverMessage, LastSendTime = day, LastUpdated = day });
            Assert.True(walk.ChatMessageGroups.InsertMessages(new List<ChatMessageModel> { Asked() }));
            Assert.False(walk.ChatMessageGroups.InsertMessages(new List<ChatMessageModel> { Asked() }));
        }

        /// <summary>
        /// Builds a checklist item with id 10 whose options take their Order from their position in
        /// the arguments.
        /// </summary>
        static DriverCheckListItem Item(MessageItemType type, params (int Id, string Text, bool IsDefault)[] options) => new DriverCheckListItem
        {
            Id = 10, Type = (int)type, Message = type.ToString(),
            AnswerOptions = options.Select((o, i) => new DriverCheckListAnswerOption { Id = o.Id, AnswerOption = o.Text, IsDefault = o.IsDefault, Order = i }).ToList()
        };

        /// <summary>
        /// Checks that every answer value points back to its item, then yields pairs of option id
        /// and text for comparison.
        /// </summary>
        static IEnumerable<(int?, string)> Answers(CheckListItemModel model) =>
            model.ToDriverCheckListAnswerValues().Select(v => { Assert.Equal(model.Id, v.DriverCheckListItemId); return (v.DriverCheckListAnswerOptionId, v.AnswerValue); });

        [Fact]
        public void AToggleButtonTurnedOnBeforeItIsPlacedShowsOn()
        {
            // A toggle already on when its state group is attached and it gets a parent must still
            // be in the ToggledOn visual state. The whole check runs on the main thread.
            var state = AppSession.Host.MainThread.Invoke(() =>
            {
                var button = new ImageToggleButton { IsToggled = true };
                var states = new VisualStateGroup { Name = "ToggleStates" };
                states.States.Add(new VisualState { Name = "ToggledOff" });
                states.States.Add(new VisualState { Name = "ToggledOn" });
                VisualStateManager.GetVisualStateGroups(button).Add(states);
                _ = new ContentView { Content = button };
                return states.CurrentState.Name;
            });
            Assert.Equal("ToggledOn", state);
        }

        [Fact]
        public void EachItemTypeNeedsItsValueAndGivesItsAnswers()
        {
            // A single choice with a default option is complete at once. Checking the second
            // option and calling Update makes it the only answer.
            var single = new MultipleChoiceModel(Item(MessageItemType.SingleChoice, (1, "Ja", true), (2, "Nee", false)));
            Assert.True(single.HasRequiredValue);
            single.AnswerOptions[1].IsChecked = true;
            single.Update(single.AnswerOptions[1]);
            Assert.Equal(new (int?, string)[] { (2, "Nee") }, Answers(single));

            var multiple = new MultipleChoiceModel(Item(MessageItemType.MultipleChoice, (1, "Doos", false), (2, "Blusser", false), (3, "Geen", true)));
            // In a multiple choice, checking every non-default option gives those two answers.
            // Unchecking them all leaves the default option as the answer.
            multiple.AnswerOptions.ToList().ForEach(o => { o.IsChecked = !o.IsDefaultOption; multiple.Update(o); });
            Assert.Equal(new (int?, string)[] { (1, "Doos"), (2, "Blusser") }, Answers(multiple));
            multiple.AnswerOptions.Where(o => o.IsChecked).ToList().ForEach(o => { o.IsChecked = false; multiple.Update(o); });
            Assert.Equal(new (int?, string)[] { (3, "Geen") }, Answers(multiple));

            // A multiple choice with no default and nothing checked lacks its required value.
            var none = new MultipleChoiceModel(Item(MessageItemType.MultipleChoice, (1, "Doos", false)));
            Assert.False(none.HasRequiredValue);

            var numeric = new NumericCheckListItemModel(Item(MessageItemType.NumericInput));
            // A numeric item needs an answer: "2.5" is refused and "120" accepted, and its answer
            // carries no option id.
            Assert.False(numeric.HasRequiredValue);
            numeric.Answer = "2.5";
            Assert.False(numeric.HasRequiredValue);
            numeric.Answer = "120";
            Assert.True(numeric.HasRequiredValue);
            Assert.Equal(new (int?, string)[] { (null, "120") }, Answers(numeric));

            // Free input counts as complete when empty and answers with a null value. The final
            // page yields no answers at all.
            var free = new InputCheckListItemModel(Item(MessageItemType.FreeInput));
            Assert.True(free.HasRequiredValue);
            Assert.Equal(new (int?, string)[] { (null, null) }, Answers(free));
            Assert.Empty(new FinalCheckListModel().ToDriverCheckListAnswerValues());
        }
    }
}
