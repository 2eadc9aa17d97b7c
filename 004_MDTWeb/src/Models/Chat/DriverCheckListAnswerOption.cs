/*
 * One selectable answer of a checklist item, stored in SQLite under its item's key.
 */
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace MDTWeb.Models.Chat
{
    public class DriverCheckListAnswerOption
    {
        [PrimaryKey]
        public int Id { get; set; }
        [ForeignKey(typeof(DriverCheckListItem))]
        public int DriverCheckListItemId { get; set; }
        public bool IsDefault { get; set; }
        public string AnswerOption { get; set; }
        public int Order { get; set; }

        /// <summary>
        /// Two options are equal when their Ids match, whatever their text or order; the hash adds
        /// a fixed constant to the Id's hash so that it agrees.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is DriverCheckListAnswerOption otherDriverCheckListAnswerOption) return Id == otherDriverCheckListAnswerOption.Id;
            return false;
        }

        public override int GetHashCode()
        {
            return 212258449 + Id.GetHashCode();
        }
    }
}
