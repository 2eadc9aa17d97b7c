/*
 * Chat message row stored through SQLite with cascading child lists of driver responses, response
 * options and checklist items, and sent as JSON, where LastUpdated maps to "lastUpdated". Identity
 * and ordering use different keys. Equals, GetHashCode, == and != go by Id, while CompareTo and
 * the <, <=, > and >= operators go by LastUpdated. So two copies of one message with different
 * update times are equal yet not ordered as equal. The integer MessageType is cast to
 * ChatMessageType on each read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MDTWeb.Enums;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace MDTWeb.Models.Chat
{
    public class ChatMessage : Bindable, IComparable<ChatMessage>
    {
        [PrimaryKey]
        public int Id { get; set; }
        public string Message { get; set; }

        [JsonProperty(PropertyName = "lastUpdated")]
        public DateTime LastUpdated { get; set; }

        public DateTime LastSendTime { get; set; }

        public int UserId { get; set; }

        public DateTime TimeReceived { get; set; }

        public int MessageType { get; set; }

        public ChatMessageType ChatMessageType => (ChatMessageType)MessageType;

        public DateTime? ReadTime { get; set; }

        public int OrderNumber { get; set; }

        public string LogonCode { get; set; }

        public bool IsCancelled { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<DriverResponse> DriverResponses { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<DriverResponseOption> ResponseOptions { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<DriverCheckListItem> DriverCheckListItems { get; set; }

        public bool Submitted { get; set; }

        /// <summary>
        /// Only driver messages are compared. Single throws InvalidOperationException unless
        /// exactly one old driver message has this Id. A null response list on one copy only counts
        /// as a change.
        /// </summary>
        public bool HasNewDriverResponses(params ChatMessage[] oldMessages)
        {
            if (ChatMessageType != ChatMessageType.DriverMessage)
                return false;

            // If the old copy holds 2 responses and this one holds 3, the counts differ and the
            // result is true. A fall from 3 to 2 also returns true, while swapping one response
            // for another at the same count returns false.
            return oldMessages
                       .Where(it => it.ChatMessageType == ChatMessageType.DriverMessage)
                       .Single(it => it.Id == Id)
                       .DriverResponses?.Count != DriverResponses?.Count;
        }

        /// <summary>
        /// Needs DriverCheckListItems to be non-null. Each item gets a fresh list of the answers
        /// whose DriverCheckListItemId matches its Id, replacing any earlier list. Answers that
        /// match no item are dropped, and answerValues is enumerated once per item.
        /// </summary>
        public void SetAnswerValues(IEnumerable<DriverCheckListAnswerValue> answerValues)
        {
            foreach (var item in DriverCheckListItems)
            {
                item.AnswerValues = answerValues.Where(it => it.DriverCheckListItemId == item.Id).ToList();
            }
        }

        /// <summary>
        /// Orders by LastUpdated, ascending, so an earlier update sorts first. Equal times give 0,
        /// and so does a null other.
        /// </summary>
        public int CompareTo(ChatMessage other)
        {
            if (other != null)
            {
                if (other.LastUpdated > LastUpdated)
                {
                    return -1;
                }

                if (other.LastUpdated < LastUpdated)
                {
                    return 1;
                }
            }

            return 0;
        }

        public override bool Equals(object obj)
        {
            var otherMessage = obj as ChatMessage;
            return otherMessage != null && Id == otherMessage.Id;
        }

        public override int GetHashCode()
        {
            // Adds Id to a fixed seed, so equal Ids give equal hashes, which matches the Id-based
            // Equals.
            var hashCode = 212258449;
            hashCode = hashCode + Id.GetHashCode();
            return hashCode;
        }


        public override string ToString()
        {
            // A null ReadTime formats as empty text.
            return string.Format("{0} {1} {2} {3}", Id, Message, MessageType, ReadTime);
        }

        #region for comparing Chat Messages

        /// <summary>
        /// Two nulls are equal and a null and a non-null are not; otherwise the Id-based Equals
        /// decides.
        /// </summary>
        public static bool operator ==(ChatMessage left, ChatMessage right)
        {
            if (left is null)
            {
                return right is null;
            }

            return left.Equals(right);
        }

        public static bool operator !=(ChatMessage left, ChatMessage right)
        {
            return !(left == right);
        }

        public static bool operator <(ChatMessage left, ChatMessage right)
        {
            // A null left is less than any non-null right; otherwise CompareTo on LastUpdated
            // decides.
            return left is null ? right != null : left.CompareTo(right) < 0;
        }

        public static bool operator <=(ChatMessage left, ChatMessage right)
        {
            return left is null || left.CompareTo(right) <= 0;
        }

        public static bool operator >(ChatMessage left, ChatMessage right)
        {
            return left != null && left.CompareTo(right) > 0;
        }

        public static bool operator >=(ChatMessage left, ChatMessage right)
        {
            return left is null ? right is null : left.CompareTo(right) >= 0;
        }
        #endregion
    }
}
