/*
 * Code-behind for a popup page whose layout is defined in compiled XAML.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace EllaRen.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdatePopupView : PopupPage
    {
        public UpdatePopupView()
        {
            // Builds the XAML-declared controls, so they cannot be used before this call.
            InitializeComponent();
        }
    }
}
