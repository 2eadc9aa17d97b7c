using System.Collections.ObjectModel;
using System.Linq;
using EllaRen.Extensions;
using MDTWeb.Enums;
using MDTWeb.Models.Chat;

namespace EllaRen.Models.Chat
{
    public class DriverMessageModel : ChatMessageModel
    {
        private ObservableCollection<DriverMessageAction> driverActions;
        private bool disableResponses;

        public DriverMessageModel()
        {
        }

        public DriverMessageModel(ChatMessage chatMessage)
            : base(chatMessage)
        {
            // Only response-options messages get DriverActions. Every other type leaves it null.
            if (chatMessage == null || chatMessage.ChatMessageType != ChatMessageType.ResponseOptionsMessage)
            {
                return;
            }

            DriverActions = new ObservableCollection<DriverMessageAction>();

            // Driver responses take precedence. Response options are used only when there are no
            // responses or the list is empty.
            if (chatMessage.DriverResponses != null && chatMessage.DriverResponses.Any())
            {
                DriverActions.AddRange(chatMessage.DriverResponses);
            }
            else
            {
                if (chatMessage.ResponseOptions != null)
                {
                    DriverActions.AddRange(chatMessage.ResponseOptions);
                }
            }
        }

        public ObservableCollection<DriverMessageAction> DriverActions
        {
            get => driverActions;
            set => SetPropertyAndNotifyChanged(ref driverActions, value);
        }

        public bool DisableResponses
        {
            get => this.disableResponses;
            set => SetPropertyAndNotifyChanged(ref this.disableResponses, value);
        }
    }
}
