/*
 * Abstract base for one bindable checklist item. It copies the item's message text, type and Id
 * from a DriverCheckListItem. Each subclass turns its own state into answer values through
 * ToDriverCheckListAnswerValues.
 */
using MDTWeb;
using MDTWeb.Enums;
using MDTWeb.Models.Chat;
using System.Collections.Generic;

namespace EllaRen.Models.Chat.CheckList
{
    public abstract class CheckListItemModel : Bindable
    {
        private MessageItemType itemType;
        private string message;
        private object parentBindingContext;

        /// <summary>
        /// A null item leaves Id at 0 and Message and ItemType at their defaults, which is how the
        /// final item is built.
        /// </summary>
        protected CheckListItemModel(DriverCheckListItem checklistItem)
        {
            if (checklistItem == null)
            {
                return;
            }

            Message = checklistItem.Message;
            ItemType = checklistItem.MessageItemType;
            Id = checklistItem.Id;
        }

        public int Id { get; set; }

        /// <summary>
        /// Starts true, so a new item counts as having its required value until a caller sets
        /// otherwise.
        /// </summary>
        private bool hasRequiredValue = true;
        public bool HasRequiredValue
        {
            get => this.hasRequiredValue;
            set => SetPropertyAndNotifyChanged(ref this.hasRequiredValue, value);
        }

        public MessageItemType ItemType
        {
            get => this.itemType;
            set => SetPropertyAndNotifyChanged(ref this.itemType, value);
        }

        public string Message
        {
            get => this.message;
            set => SetPropertyAndNotifyChanged(ref this.message, value);
        }
    
        public object ParentBindingContext
        {
            get => this.parentBindingContext;
            set => SetPropertyAndNotifyChanged(ref this.parentBindingContext, value);
        }

        /// <summary>
        /// Each subclass reports its answers tagged with this item's Id.
        /// </summary>
        public abstract IEnumerable<DriverCheckListAnswerValue> ToDriverCheckListAnswerValues();
    }
}
