using EllaRen.Services.Settings;
using EllaRen.ViewModels;
using EllaRen.ViewModels.Base;
using MDTWeb.Handlers;
using MDTWeb.Models;
using MDTWeb.Models.Chat;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace EllaRen.SQLite
{
    /// <summary>
    /// The app's chat store over the database: keeps the messages the chat handler brings, and after
    /// every change sends ChatMessagesChanged and NewUnreadChatMessages with the unread count.
    /// </summary>
    public class JalmetecRemoteStorage
    {
        private readonly IJalmetecRemoteDbConnection dbConnection;
        private readonly ISettingsService settingsService = ViewModelLocator.Resolve<ISettingsService>();

        /// <summary>
        /// Listens to the chat handler registered at this moment, so a replacement handler must be
        /// registered before.
        /// </summary>
        public JalmetecRemoteStorage(IJalmetecRemoteDbConnection dbConnection)
        {
            this.dbConnection = dbConnection;
            ViewModelLocator.Resolve<IChatMessageHandler>().ChatMessagesAdded += ChatMessagesAdded;

            // The chat view tells when it last took the stored messages in.
            MessagingCenter.Subscribe<ChatViewModel, DateTime>(this, MessageKeys.UpdateChatMessagesLastReceived, (viewModel, time) =>
            {
                settingsService.LastTimeChatMessagesReceived = time;
            });

            // Another user's messages go when a user's account is loaded.
            MessagingCenter.Subscribe<Application, UserAccount>(this, MessageKeys.UserAccountChanged, async (app, userAccount) =>
            {
                await dbConnection.ClearChatMessages(userAccount.Id);
                await ChatMessagesChangedAsync();
            });
        }

        /// <summary>
        /// Null until chat messages have been taken in since the last sign-in, so that the next fetch
        /// gets them all; else the newest stored LastUpdated.
        /// </summary>
        public async Task<DateTime?> GetLastUpdatedAsync()
        {
            if (settingsService.LastTimeChatMessagesReceived == DateTime.MinValue)
            {
                return null;
            }
            return await dbConnection.GetLastUpdatedAsync();
        }

        public Task<List<ChatMessage>> GetChatAsync()
        {
            return dbConnection.GetChatMessagesAsync();
        }

        public async Task UpdateChatMessage(ChatMessage chatMessage)
        {
            await dbConnection.InsertOrReplaceAsync(chatMessage);
            await ChatMessagesChangedAsync();
        }

        /// <summary>
        /// Marks the messages read now. The read time kept in the settings is their newest
        /// LastUpdated, a server time like the one it is compared with.
        /// </summary>
        public async Task UpdateChatMessagesRead(IEnumerable<ChatMessage> chatMessages)
        {
            var readMessages = chatMessages.ToList();
            foreach (var chatMessage in readMessages)
            {
                chatMessage.ReadTime = DateTime.UtcNow;
                await dbConnection.InsertOrReplaceAsync(chatMessage);
            }
            if (readMessages.Any())
            {
                settingsService.LastTimeChatMessagesRead = readMessages.Max(it => it.LastUpdated);
            }
            await ChatMessagesChangedAsync();
        }

        private async void ChatMessagesAdded(IEnumerable<ChatMessage> chatMessages)
        {
            foreach (var chatMessage in chatMessages.ToList())
            {
                await dbConnection.InsertOrReplaceAsync(chatMessage);
            }
            await ChatMessagesChangedAsync();
        }

        private async Task ChatMessagesChangedAsync()
        {
            MessagingCenter.Send(this, MessageKeys.ChatMessagesChanged);
            var unreadCount = await dbConnection.UnreadChatMessagesCountAsync(settingsService.LastTimeChatMessagesRead);
            MessagingCenter.Send(this, MessageKeys.NewUnreadChatMessages, unreadCount);
        }
    }
}
