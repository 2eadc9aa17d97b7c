using Xamarin.Forms.Xaml;

namespace EllaRen.Views.Templates.Menu
{
    /// <summary>
    /// The chat row of the menu: the basic menu row with the unread message count.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatMessagesMenuItemTemplate : BaseListItemTemplate
    {
        public ChatMessagesMenuItemTemplate()
        {
            InitializeComponent();
        }
    }
}
