using MDTWeb.Enums;
using MDTWeb.Models.Chat;
using SQLite;
using SQLiteNetExtensions.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace EllaRen.SQLite
{
    /// <summary>
    /// The chat messages with their children, in a database file in the app data folder. Every call
    /// first waits for the tables to exist.
    /// </summary>
    public class JalmetecRemoteDbConnection : IJalmetecRemoteDbConnection
    {
        private const string DatabaseFileName = "JalmetecRemote.db3";
        private readonly SQLiteAsyncConnection connection;
        private readonly Task tablesCreated;

        public JalmetecRemoteDbConnection()
        {
            connection = new SQLiteAsyncConnection(Path.Combine(FileSystem.AppDataDirectory, DatabaseFileName));
            tablesCreated = connection.CreateTablesAsync(CreateFlags.None, typeof(ChatMessage), typeof(DriverResponse), typeof(DriverResponseOption),
                typeof(DriverCheckListItem), typeof(DriverCheckListAnswerOption), typeof(DriverCheckListAnswerValue));
        }

        /// <summary>
        /// Counts the messages not sent by the driver that have no read time, and with lastReadTime
        /// only those last updated after it.
        /// </summary>
        public async Task<int> UnreadChatMessagesCountAsync(DateTime? lastReadTime = default)
        {
            await tablesCreated;
            var sent = (int)ChatMessageType.SentChatMessage;
            var unread = connection.Table<ChatMessage>().Where(it => it.ReadTime == null && it.MessageType != sent);
            if (lastReadTime.HasValue)
            {
                var readTime = lastReadTime.Value;
                unread = unread.Where(it => it.LastUpdated > readTime);
            }
            return await unread.CountAsync();
        }

        /// <summary>
        /// The newest LastUpdated of the stored messages; null when none is stored.
        /// </summary>
        public async Task<DateTime?> GetLastUpdatedAsync()
        {
            await tablesCreated;
            var newest = await connection.Table<ChatMessage>().OrderByDescending(it => it.LastUpdated).FirstOrDefaultAsync();
            return newest?.LastUpdated;
        }

        public async Task<List<ChatMessage>> GetChatMessagesAsync()
        {
            await tablesCreated;
            List<ChatMessage> chatMessages = null;
            await connection.RunInTransactionAsync(db => chatMessages = db.GetAllWithChildren<ChatMessage>(recursive: true));
            return chatMessages;
        }

        public async Task InsertOrReplaceAsync(ChatMessage chatMessage)
        {
            await tablesCreated;
            await connection.RunInTransactionAsync(db => db.InsertOrReplaceWithChildren(chatMessage, recursive: true));
        }

        /// <summary>
        /// Deletes, with their children, the messages of any user other than newUserId.
        /// </summary>
        public async Task ClearChatMessages(int newUserId)
        {
            await tablesCreated;
            await connection.RunInTransactionAsync(db => db.DeleteAll(db.GetAllWithChildren<ChatMessage>(it => it.UserId != newUserId, true), true));
        }
    }
}
