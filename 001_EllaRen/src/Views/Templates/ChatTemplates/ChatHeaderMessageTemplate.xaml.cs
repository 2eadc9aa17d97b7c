using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EllaRen.Views.Templates.ChatTemplates
{
    /// <summary>
    /// A custom data template used to display a day seperator in a Chat conversation
    /// </summary>
    public partial class ChatHeaderMessageTemplate : BaseCollectionViewItemTemplate
    {
        /// <summary>
        /// Bound to a ChatMessageCollection, whose Id is shown as a friendly date.
        /// </summary>
        public ChatHeaderMessageTemplate()
        {
            InitializeComponent();
        }
    }
}
