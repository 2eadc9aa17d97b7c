/*
 * Picks the header template for grouped chat items: a ChatMessageCollection gets the shared header
 * template, and any other object, including null, gets no template.
 */
using EllaRen.Models.Chat;
using Xamarin.Forms;

namespace EllaRen.Views.Templates.ChatTemplates
{
    public class ChatHeaderTemplateSelector : DataTemplateSelector
    {
        private readonly DataTemplate chatHeaderMessageTemplate;

        public ChatHeaderTemplateSelector()
        {
            // Built once here and returned for every header rather than created per call.
            chatHeaderMessageTemplate = new DataTemplate(typeof(ChatHeaderMessageTemplate));
        }

        protected override DataTemplate OnSelectTemplate(object obj, BindableObject container)
        {
            if (!(obj is ChatMessageCollection chatMessageCollection))
            {
                return null;
            }

            return chatHeaderMessageTemplate;
        }
    }
}
