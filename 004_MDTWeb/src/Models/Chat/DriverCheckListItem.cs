/*
 * One question in a checklist message, stored in SQLite together with its answer options and
 * answer values as cascaded child lists.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using MDTWeb.Enums;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace MDTWeb.Models.Chat
{
    public class DriverCheckListItem
    {
        [PrimaryKey]
        public int Id { get; set; }
        public int AnswerId { get; set; }
        [ForeignKey(typeof(ChatMessage))]
        public int DriverCheckListId { get; set; }
        public string Message { get; set; }
        public int Type { get; set; }
        /// <summary>
        /// A plain cast of the stored int, so a Type outside the enum's defined values passes
        /// through unchecked.
        /// </summary>
        public MessageItemType MessageItemType => (MessageItemType)Type;
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<DriverCheckListAnswerValue> AnswerValues { get; set;  }
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<DriverCheckListAnswerOption> AnswerOptions { get; set; }
    }
}
