/*
 * Checklist item whose answer is a single free-text value. The value is pre-filled from the first
 * stored answer and sent back as one answer value.
 */
using MDTWeb.Models.Chat;
using System.Collections.Generic;
using System.Linq;

namespace EllaRen.Models.Chat.CheckList
{
    public class InputCheckListItemModel : CheckListItemModel
    {
        private string answer;

        public InputCheckListItemModel(DriverCheckListItem checklistItem)
            : base(checklistItem)
        {
            if (checklistItem == null)
            {
                return;
            }

            this.ItemType = checklistItem.MessageItemType;
            // Stays null when the item has no answer values or the first one is null.
            this.Answer = checklistItem.AnswerValues?.FirstOrDefault()?.AnswerValue;
        }

        public string Answer
        {
            get => this.answer;
            set => SetPropertyAndNotifyChanged(ref this.answer, value);
        }

        /// <summary>
        /// Always yields exactly one value, even when Answer is null. Example: Id 12 with Answer
        /// "abc" gives one value with AnswerValue "abc" and DriverCheckListItemId 12.
        /// </summary>
        public override IEnumerable<DriverCheckListAnswerValue> ToDriverCheckListAnswerValues()
        {
            return new List<DriverCheckListAnswerValue>
            {
                new DriverCheckListAnswerValue
                {
                    AnswerValue = this.Answer,
                    DriverCheckListItemId = Id
                }
            };
        }
    }
}
