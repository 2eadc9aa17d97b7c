using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using MDTWeb.Models.Chat;

namespace EllaRen.Models.Chat
{
    public class DriverMessageModel : ChatMessageModel
    {
        /// <summary>
        /// True disables every response button; the template binds it inverted to IsEnabled.
        /// </summary>
        public bool DisableResponses { get; set; }
        public ObservableCollection<DriverMessageAction> DriverActions { get; set; }
        public bool IsCancelled { get; set; }
    }
}
