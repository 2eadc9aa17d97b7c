/*
 * Exercises the chat storage that sits between the chat message handler and the database. One test
 * raises messages through the mocked handler and waits for the unread count that the storage
 * broadcasts. The other stores messages directly and marks them read. NewStorage swaps the handler
 * dependency before building the storage, and the waiting helper filters MessagingCenter by
 * sender.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using EllaRen.Mocking;
using EllaRen.SQLite;
using EllaRen.ViewModels;
using MDTWeb.Handlers;
using Xamarin.Forms;
using Xunit;

namespace EllaRen.Tests.Storage
{
    [Collection(DataFolder.Name)]
    public class JalmetecRemoteStorageTests
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Completes with the unread count of the storage's next NewUnreadChatMessages, once its
        /// ChatMessagesChanged came before it. Storages of earlier tests still listen to the handler.
        /// </summary>
        private static Task<int> NextUnreadCountAsync(object subscriber, JalmetecRemoteStorage sender)
        {
            // The flag is local to each call, so only a ChatMessagesChanged that arrives after
            // this subscription lets a count through.
            var changed = false;
            var unreadCount = new TaskCompletionSource<int>();
            MessagingCenter.Subscribe<JalmetecRemoteStorage>(subscriber, "ChatMessagesChanged", storage => changed = true, sender);
            MessagingCenter.Subscribe<JalmetecRemoteStorage, int>(subscriber, "NewUnreadChatMessages", (storage, count) =>
            {
                // TrySetResult is used because more counts may arrive after the first one has
                // completed the task.
                if (changed) unreadCount.TrySetResult(count);
            }, sender);
            // Fails with a TimeoutException after ten seconds instead of hanging when no count
            // arrives.
            return unreadCount.Task.WaitAsync(Timeout);
        }

        private static JalmetecRemoteStorage NewStorage()
        {
            DataFolder.UseNew();
            // Set before the storage is constructed. Every storage built here shares the single
            // mocked instance, which is why the helper filters by sender.
            ViewModelLocator.UpdateDependency<IChatMessageHandler>(MockedChatMessageHandler.Instance);
            return new JalmetecRemoteStorage(new JalmetecRemoteDbConnection());
        }

        [Fact]
        public async Task StoresWhatTheHandlerRaisesAndSendsTheUnreadCount()
        {
            var storage = NewStorage();
            var unreadCount = NextUnreadCountAsync(this, storage);

            MockedChatMessageHandler.Instance.TriggerChatMessageChanged(ChatStorage.Messages(DateTime.UtcNow));

            Assert.Equal(3, await unreadCount);
            var stored = await storage.GetChatAsync();
            Assert.Equal(new[] { 1, 2, 3, 4 }, stored.Select(it => it.Id).OrderBy(it => it));
            Assert.Equal(2, stored.Single(it => it.Id == 2).ResponseOptions.Count);
        }

        [Fact]
        public async Task MessagesMarkedReadLeaveNoUnreadCount()
        {
            var storage = NewStorage();
            foreach (var message in ChatStorage.Messages(DateTime.UtcNow))
            {
                await storage.UpdateChatMessage(message);
            }
            // Subscribed only after the four inserts, so counts sent while storing cannot complete
            // it.
            var unreadCount = NextUnreadCountAsync(this, storage);

            await storage.UpdateChatMessagesRead((await storage.GetChatAsync()).Where(it => !it.ReadTime.HasValue));

            Assert.Equal(0, await unreadCount);
            Assert.All(await storage.GetChatAsync(), it => Assert.NotNull(it.ReadTime));
        }
    }
}
