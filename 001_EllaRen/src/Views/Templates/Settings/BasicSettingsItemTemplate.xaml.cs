/*
 * Code-behind for a settings list cell whose layout is loaded from compiled XAML when it is
 * constructed.
 */
using Xamarin.Forms.Xaml;

namespace EllaRen.Views.Templates.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BasicSettingsItemTemplate : Xamarin.Forms.ViewCell
    {
        public BasicSettingsItemTemplate()
        {
            InitializeComponent();
        }
    }
}
