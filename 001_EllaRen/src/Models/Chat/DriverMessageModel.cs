/*
 * Wraps a chat message for display, adding a bindable list of driver actions and a flag for
 * turning responses off, both raising change notifications through the base setter. The list is
 * filled only for driver-type messages, where responses already given take priority over the
 * offered response options.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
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
            // Only driver messages get DriverActions. Every other type leaves it null.
            if (chatMessage == null || chatMessage.ChatMessageType != ChatMessageType.DriverMessage)
            {
                return;
            }

            // Created even when both sources are null or empty, so a driver message always ends
            // with a non-null, possibly empty collection.
            DriverActions = new ObservableCollection<DriverMessageAction>();

            // An empty DriverResponses list falls through to ResponseOptions, so options show
            // until a response is recorded.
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

        public bool DisableResponses
        {
            get => this.disableResponses;
            set => SetPropertyAndNotifyChanged(ref this.disableResponses, value);
        }
        public ObservableCollection<DriverMessageAction> DriverActions
        {
            get => driverActions;
            set => SetPropertyAndNotifyChanged(ref driverActions, value);
        }
    }
}
