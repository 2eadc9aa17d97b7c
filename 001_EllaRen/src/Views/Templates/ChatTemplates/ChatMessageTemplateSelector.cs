/*
 * Chooses how each chat item is drawn by mapping the ChatMessageType of a ChatMessageModel to one
 * of four templates built once in the constructor. Before returning, it stores the container's
 * binding context on the chosen template so the item view can reach the parent's context.
 */
using EllaRen.Models.Chat;
using MDTWeb.Enums;
using Xamarin.Forms;

namespace EllaRen.Views.Templates.ChatTemplates
{
    public class ChatMessageTemplateSelector : DataTemplateSelector
    {
        private readonly DataTemplate receivedChatMessageTemplate;
        private readonly DataTemplate sentChatMessageTemplate;
        private readonly DataTemplate driverMessageTemplate;
        private readonly DataTemplate driverCheckListTemplate;

        public ChatMessageTemplateSelector()
        {
            // Retain instances!
            receivedChatMessageTemplate = new DataTemplate(typeof(ReceivedChatMessageTemplate));
            sentChatMessageTemplate = new DataTemplate(typeof(SentChatMessageTemplate));
            driverMessageTemplate = new DataTemplate(typeof(DriverMessageTemplate));
            driverCheckListTemplate = new DataTemplate(typeof(DriverCheckListTemplate));
        }

        protected override DataTemplate OnSelectTemplate(object obj, BindableObject container)
        {
            // Anything that is not a ChatMessageModel, including null, gets no template.
            if (!(obj is ChatMessageModel chatMessageModel))
            {
                return null;
            }

            // Stays null for any type other than the four handled cases, so such messages get no
            // template.
            DataTemplate selectedTemplate = null;

            switch (chatMessageModel.ChatMessage.ChatMessageType)
            {
                case ChatMessageType.ReceivedChatMessage:
                    selectedTemplate = receivedChatMessageTemplate;
                    break;
                case ChatMessageType.SentChatMessage:
                    selectedTemplate = sentChatMessageTemplate;
                    break;
                case ChatMessageType.DriverMessage:
                    selectedTemplate = driverMessageTemplate;
                    break;
                case ChatMessageType.DriverCheckList:
                    selectedTemplate = driverCheckListTemplate;
                    break;
            }

            // The null-conditionals skip this step when no template matched and pass null when
            // there is no container. The value is set on the shared template instance, so each
            // selection replaces what the previous one stored.
            selectedTemplate?.SetValue(BaseCollectionViewItemTemplate.ParentBindingContextProperty, container?.BindingContext);

            return selectedTemplate;
        }
    }
}
