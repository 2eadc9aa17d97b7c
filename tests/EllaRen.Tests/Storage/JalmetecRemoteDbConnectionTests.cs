/*
 * Checks the SQLite chat store with the four ChatStorage messages. Each test points the data
 * folder at a new directory and stores the messages one by one. It then reads back their children
 * and last update, counts unread messages, or clears them by user.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using EllaRen.SQLite;
using Xunit;

namespace EllaRen.Tests.Storage
{
    [Collection(DataFolder.Name)]
    public class JalmetecRemoteDbConnectionTests
    {
        private static readonly DateTime Start = new DateTime(2024, 5, 1, 8, 0, 0);

        private static async Task<JalmetecRemoteDbConnection> StoredAsync()
        {
            DataFolder.UseNew();
            var db = new JalmetecRemoteDbConnection();
            foreach (var message in ChatStorage.Messages(Start))
            {
                await db.InsertOrReplaceAsync(message);
            }
            return db;
        }

        [Fact]
        public async Task ChatMessagesAreReadBackWithTheirChildren()
        {
            var db = await StoredAsync();

            // A second connection on the same folder reads what the first one stored.
            var messages = (await new JalmetecRemoteDbConnection().GetChatMessagesAsync()).OrderBy(it => it.Id).ToList();

            Assert.Equal(new[] { 1, 2, 3, 4 }, messages.Select(it => it.Id));
            Assert.Equal(new[] { "Yes", "No" }, messages[1].ResponseOptions.OrderBy(it => it.Id).Select(it => it.Message));
            // ChatStorage sets no MessageId on the options, so the expected 2 comes from the
            // parent message.
            Assert.All(messages[1].ResponseOptions, it => Assert.Equal(2, it.MessageId));
            Assert.Equal(23, Assert.Single(messages[1].DriverResponses).Id);
            var item = Assert.Single(messages[2].DriverCheckListItems);
            // In the same way, item 31 is expected to point at checklist 3, and its answer at item
            // 31.
            Assert.Equal(3, item.DriverCheckListId);
            Assert.Equal("Yes", Assert.Single(item.AnswerOptions).AnswerOption);
            var answer = Assert.Single(item.AnswerValues);
            Assert.Equal((31, 32, "Yes"), (answer.DriverCheckListItemId, answer.DriverCheckListAnswerOptionId.Value, answer.AnswerValue));
            Assert.True(messages[2].Submitted);
            Assert.Equal(Start.AddMinutes(3), await db.GetLastUpdatedAsync());
        }

        [Fact]
        public async Task UnreadCountsReceivedMessagesWithoutReadTimeSinceTheReadTime()
        {
            var db = await StoredAsync();

            // The stamps run from Start to Start plus three minutes; without a time, three of the
            // four count, and from Start on, two count.
            Assert.Equal(3, await db.UnreadChatMessagesCountAsync());
            Assert.Equal(2, await db.UnreadChatMessagesCountAsync(Start));
        }

        [Fact]
        public async Task ANewUserClearsTheChatMessagesOfAnother()
        {
            var db = await StoredAsync();

            // All four messages belong to user 7, so clearing for 7 keeps them and clearing for 8
            // removes them.
            await db.ClearChatMessages(7);
            Assert.Equal(4, (await db.GetChatMessagesAsync()).Count);
            await db.ClearChatMessages(8);
            Assert.Empty(await db.GetChatMessagesAsync());
        }
    }
}
