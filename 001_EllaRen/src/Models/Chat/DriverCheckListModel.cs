/*
 * A chat message model that carries a driver checklist. It adds a submitted state, an enabled flag
 * and a parent binding context to the base model. ChatMessageCollection updates CheckListSubmitted
 * when a newer copy of the message arrives with a different state.
 */
using MDTWeb.Models.Chat;

namespace EllaRen.Models.Chat
{
    public class DriverCheckListModel : ChatMessageModel
    {
        private bool checkListSubmitted = false;
        private bool isEnabled;
        private object parentBindingContext;

        public DriverCheckListModel()
        {
        }

        /// <summary>
        /// The base constructor sets ChatMessage and IsCancelled first. The parameterless and null
        /// paths leave IsEnabled false, so only a model built from a real message starts enabled.
        /// </summary>
        public DriverCheckListModel(ChatMessage driverCheckList) : base(driverCheckList)
        {
            if (driverCheckList == null)
            {
                return;
            }

            this.CheckListSubmitted = driverCheckList.Submitted;
            this.IsEnabled = true;
        }

        public bool IsEnabled
        {
            get => this.isEnabled;
            set => SetPropertyAndNotifyChanged(ref this.isEnabled, value);
        }

        public bool CheckListSubmitted
        {
            get => this.checkListSubmitted;
            set => SetPropertyAndNotifyChanged(ref checkListSubmitted, value);
        }

        public object ParentBindingContext
        {
            get => this.parentBindingContext;
            set => SetPropertyAndNotifyChanged(ref this.parentBindingContext, value);
        }
    }
}
