/*
 * Holds the chat messages of one calendar day and keeps them ordered by ascending message Id. The
 * public InsertOrUpdate picks a merge rule by the runtime model type: an unseen message is placed
 * at its ordered position, and a known one only takes over a missing read time plus the state its
 * type tracks. Its boolean result tells the caller whether the day's content changed. Two
 * collections are equal when they cover the same day.
 */
using MDTWeb.Models.Chat;
using System.Collections.Generic;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace EllaRen.Models.Chat
{
    public class ChatMessageCollection : ObservableCollection<ChatMessageModel>
    {
        /// <summary>
        /// The time of day is dropped from date, so two collections built from different times on
        /// the same day get the same Id.
        /// </summary>
        public ChatMessageCollection(DateTime date, List<ChatMessageModel> messages) : base(messages)
        {
            this.Id = date.Date;
        }

        public DateTime Id { get; }
        
        /// <summary>
        /// Matches only against checklist items with the same message Id. A change in submitted
        /// state is applied before cancellation, so if both differ, the cancel waits for a later
        /// call. Cancellation only moves from false to true.
        /// </summary>
        private bool InsertOrUpdate(DriverCheckListModel newDriverCheckList)
        {
            if (newDriverCheckList == null)
            {
                return false;
            }

            var oldCheckList = this.OfType<DriverCheckListModel>().FirstOrDefault(it => it.ChatMessage.Id == newDriverCheckList.ChatMessage.Id);

            if (oldCheckList != null)
            {
                SetReadTime(oldCheckList, newDriverCheckList);

                if (oldCheckList.CheckListSubmitted != newDriverCheckList.CheckListSubmitted)
                {
                    oldCheckList.CheckListSubmitted = newDriverCheckList.CheckListSubmitted;
                    return true;
                }
                else if (!oldCheckList.IsCancelled && newDriverCheckList.IsCancelled)
                {
                    oldCheckList.IsCancelled = true;
                    return true;
                }
            }
            else
            {
                this.Insert(this.GetInsertIndex(newDriverCheckList), newDriverCheckList);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Matches only against driver messages with the same message Id. When new driver responses
        /// are reported, the action list is rebuilt from them and cancellation is left for a later
        /// call.
        /// </summary>
        private bool InsertOrUpdate(DriverMessageModel newMessage)
        {
            if (newMessage == null)
            {
                return false;
            }

            var oldMessage = this.OfType<DriverMessageModel>().FirstOrDefault(it => it.ChatMessage.Id == newMessage.ChatMessage.Id);

            if (oldMessage != null)
            {
                SetReadTime(oldMessage, newMessage);
                
                if (newMessage.ChatMessage.HasNewDriverResponses(oldMessage.ChatMessage))
                {
                    // A missing response list becomes an empty collection.
                    oldMessage.DriverActions = new ObservableCollection<DriverMessageAction>(newMessage.ChatMessage?.DriverResponses ?? new List<DriverResponse>());
                    return true;
                }
                else if (!oldMessage.IsCancelled && newMessage.IsCancelled)
                {
                    oldMessage.IsCancelled = true;
                    return true;
                }
            }
            else
            {
                this.Insert(this.GetInsertIndex(newMessage), newMessage);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Inserts after the last message whose Id is at or below the new one, which keeps
        /// ascending order if the list is already sorted. Example: Ids 3, 5, 9 and a new Id 7 give
        /// index 2. A new Id 1 matches nothing and goes to index 0.
        /// </summary>
        private int GetInsertIndex(ChatMessageModel newMessage)
        {
            var messageBeforeNewMessage = this.LastOrDefault(it => it.ChatMessage.Id <= newMessage.ChatMessage.Id);

            if (messageBeforeNewMessage != null)
            {
                return this.IndexOf(messageBeforeNewMessage) + 1;
            }

            return 0;
        }

        /// <summary>
        /// Only fills a missing read time. An existing one is never overwritten or cleared, and the
        /// value is set on the old model's ChatMessage object.
        /// </summary>
        private static void SetReadTime(ChatMessageModel oldMessage, ChatMessageModel newMessage)
        {
            if (oldMessage.ChatMessage.ReadTime == null && newMessage.ChatMessage.ReadTime != null)
            {
                oldMessage.ChatMessage.ReadTime = newMessage.ChatMessage.ReadTime;
            }
        }

        /// <summary>
        /// Returns true only when a message was inserted or its tracked state changed. For other
        /// model types a known message only merges its read time and still returns false.
        /// </summary>
        public bool InsertOrUpdate(ChatMessageModel newMessage)
        {
            if (newMessage == null)
            {
                return false;
            }

            switch(newMessage)
            {
                case DriverMessageModel driverMessageModel:
                    return this.InsertOrUpdate(driverMessageModel);
                case DriverCheckListModel driverCheckListModel:
                    return this.InsertOrUpdate(driverCheckListModel);
                default:
                    var oldMessage = this.FirstOrDefault(it => it.ChatMessage.Id == newMessage.ChatMessage.Id);

                    if (oldMessage != null)
                    {
                        SetReadTime(oldMessage, newMessage);
                        return false;
                    }

                    this.Insert(this.GetInsertIndex(newMessage), newMessage);
                    return true;
            }
        }

        /// <summary>
        /// Equality and the hash both use only the day Id, so the collections can serve as keys per
        /// day.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is ChatMessageCollection chatMessageCollection && this.Id == chatMessageCollection.Id;
        }

        public override int GetHashCode()
        {
            return 212258449 + this.Id.GetHashCode();
        }
    }
}
