/*
 * Declares async access to stored chat messages. It counts unread ones since an optional time,
 * which defaults to null, reads the last update time, lists the messages, inserts or replaces one,
 * and clears them for a new user id.
 */
using MDTWeb.Models.Chat;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace EllaRen.SQLite
{
    public interface IJalmetecRemoteDbConnection
    {
        Task<int> UnreadChatMessagesCountAsync(DateTime? lastReadTime = default);

        Task<DateTime?> GetLastUpdatedAsync();

        Task<List<ChatMessage>> GetChatMessagesAsync();

        Task InsertOrReplaceAsync(ChatMessage chatMessage);

        Task ClearChatMessages(int newUserId);
    }
}
