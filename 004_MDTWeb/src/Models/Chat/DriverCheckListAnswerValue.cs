/*
 * A stored answer to a checklist item, either tied to an answer option by its id or left with a
 * null option id.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace MDTWeb.Models.Chat
{
    public class DriverCheckListAnswerValue
    {
        /// <summary>
        /// AutoIncrement lets SQLite assign Id to the app's own answers, which have none yet.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        [ForeignKey(typeof(DriverCheckListItem))]
        public int DriverCheckListItemId { get; set; }
        [ForeignKey(typeof(DriverCheckListAnswerOption))]
        public int? DriverCheckListAnswerOptionId { get; set; }
        public string AnswerValue { get; set; }

        /// <summary>
        /// Equality uses Id alone, so answers not yet inserted, which all still have Id 0, compare
        /// equal to each other; the hash also follows Id.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is DriverCheckListAnswerValue otherDriverCheckListAnswerValue) return Id == otherDriverCheckListAnswerValue.Id;
            return false;
        }

        public override int GetHashCode()
        {
            return 212258449 + Id.GetHashCode();
        }
    }
}
