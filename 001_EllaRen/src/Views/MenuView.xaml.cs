/*
 * Page code-behind that only loads its compiled XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EllaRen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuView : BaseContentPage
    {
        public MenuView()
        {
            // Named XAML elements stay null until this call returns.
            InitializeComponent();
        }
    }
}
