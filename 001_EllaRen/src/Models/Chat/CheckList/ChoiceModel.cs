/*
 * Bindable model for one answer option of a checklist item. It holds the option text and Id and a
 * checked state that starts true for default options.
 */
using MDTWeb;
using MDTWeb.Models.Chat;

namespace EllaRen.Models.Chat.CheckList
{
    public class ChoiceModel : Bindable
    {
        private bool isChecked;
        private bool isDefaultOption;
        private string message;

        /// <summary>
        /// A null option leaves everything at its defaults, unchecked and not a default.
        /// </summary>
        public ChoiceModel(DriverCheckListAnswerOption answerOption)
        {
            if (answerOption == null)
            {
                return;
            }

            this.IsDefaultOption = answerOption.IsDefault;
            this.Message = answerOption.AnswerOption;
            this.Id = answerOption.Id;

            if (IsDefaultOption)
            {
                IsChecked = true;
            }
        }

        /// <summary>
        /// Plain property, so unlike the others it raises no change notification.
        /// </summary>
        public int Id { get; set;}

        public string Message
        {
            get => this.message;
            set => SetPropertyAndNotifyChanged(ref this.message, value);
        }

        public bool IsChecked
        {
            get => this.isChecked;
            set => SetPropertyAndNotifyChanged(ref this.isChecked, value);
        }

        public bool IsDefaultOption
        {
            get => this.isDefaultOption;
            set => SetPropertyAndNotifyChanged(ref this.isDefaultOption, value);
        }

        /// <summary>
        /// Returns the option text, so a displayed choice shows its message.
        /// </summary>
        public override string ToString()
        {
            return this.Message;
        }
    }
}
