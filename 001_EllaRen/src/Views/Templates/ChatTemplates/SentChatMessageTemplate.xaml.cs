/*
 * Code-behind for a compiled-XAML collection view item template, which adds no behaviour beyond
 * loading its markup.
 */
using System.Runtime.CompilerServices;
using MDTWeb.Models;
using MDTWeb.Models.Chat;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EllaRen.Views.Templates.ChatTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SentChatMessageTemplate : BaseCollectionViewItemTemplate
    {
        public SentChatMessageTemplate()
        {
            // Builds the elements declared in the paired XAML, so named elements stay null until
            // this runs.
            InitializeComponent();
        }
    }
}
