/*
 * Code-behind for a chat item template whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using EllaRen.Models.Chat;

using MDTWeb.Models.Chat;

namespace EllaRen.Views.Templates.ChatTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReceivedChatMessageTemplate : BaseCollectionViewItemTemplate
    {
        public ReceivedChatMessageTemplate()
        {
            // Builds the child views declared in XAML; without this call the template renders
            // empty.
            InitializeComponent();
        }
    }
}
