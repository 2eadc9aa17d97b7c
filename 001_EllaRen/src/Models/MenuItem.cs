using MDTWeb;

namespace EllaRen.Models
{
    /// <summary>
    /// A row of a menu list; Tag names what the row does.
    /// </summary>
    public class MenuItem : Bindable
    {
        private string title;
        private bool isEnabled = true;

        public string Title
        {
            get => title;
            set => SetPropertyAndNotifyChanged(ref title, value);
        }

        public string Tag { get; set; }

        public string AutomationId { get; set; }

        public bool IsEnabled
        {
            get => isEnabled;
            set => SetPropertyAndNotifyChanged(ref isEnabled, value);
        }
    }
}
