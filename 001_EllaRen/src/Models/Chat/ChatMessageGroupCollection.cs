/*
 * Keeps the day collections of a chat conversation in ascending date order and routes incoming
 * messages into them. A batch is split by the date of each message's last send time. A day that
 * has no collection yet gets a new one sorted by message Id, and the messages of a known day go
 * through that day's InsertOrUpdate. It also supports a lookup by message Id across all days and
 * fetching the newest message.
 */
using EllaRen.Common;
using MDTWeb;
using MDTWeb.Models.Chat;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EllaRen.Models.Chat
{
    public class ChatMessageGroupCollection : ObservableRangeCollection<ChatMessageCollection>
    {
        /// <summary>
        /// Compares only the date parts, so any time of day within the group's day matches.
        /// </summary>
        private ChatMessageCollection GetCollection(DateTime date) => this.FirstOrDefault(it => it.Id.Date == date.Date);
        /// <summary>
        /// Returns false for a null or empty batch, and true when any day collection was added or
        /// any message was inserted or updated.
        /// </summary>
        public bool InsertMessages(List<ChatMessageModel> messages)
        {
            if (messages == null)
            {
                return false;
            }

            var hasNewMessages = false;

            var groupedMessages = messages.GroupBy(x => x.ChatMessage.LastSendTime.Date).ToDictionary(y => y.Key, y => y.ToList());

            foreach (var grouped in groupedMessages)
            {
                var group = this.FirstOrDefault(it => it.Id == grouped.Key);

                if (group == null)
                {
                    group = new ChatMessageCollection(grouped.Key, grouped.Value.OrderBy(it => it.ChatMessage.Id).ToList());

                    // Dictionary order is not relied on. The position is computed against the
                    // current groups for each day, so the dates stay ascending whatever order the
                    // days are handled in.
                    var previousGroup = this.LastOrDefault(it => it.Id < group.Id);
                    var indexToBeInserted = previousGroup == null ? 0 : this.IndexOf(previousGroup) + 1;


                    this.Insert(indexToBeInserted, group);
                    hasNewMessages = true;
                }
                else
                {
                    grouped.Value.ForEach(it => {
                        if (group.InsertOrUpdate(it))
                        {
                            hasNewMessages = true;
                        }
                    });
                }
            }

            return hasNewMessages;
        }

        /// <summary>
        /// Searches the days from oldest to newest and returns the first match, or null if no day
        /// holds that Id.
        /// </summary>
        public ChatMessageModel GetMessage(int responseMessageId)
        {
            foreach (var group in this)
            {
                if (group.Any(it => it.ChatMessage.Id == responseMessageId))
                {
                    return group.First(it => it.ChatMessage.Id == responseMessageId);
                }
            }

            return null;
        }

        /// <summary>
        /// Null when there are no days, or when the last day collection is empty.
        /// </summary>
        public ChatMessageModel LastMessage()
        {
            return this.LastOrDefault() is ChatMessageCollection group ? group.LastOrDefault() : default;
        }
    }
}
