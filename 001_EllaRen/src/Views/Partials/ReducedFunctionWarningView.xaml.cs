/*
 * Code-behind for a content view whose XAML markup is compiled and built when the view is
 * constructed.
 */
using EllaRen.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EllaRen.Views.Partials
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReducedFunctionWarningView : ContentView
    {
        public ReducedFunctionWarningView()
        {
            // Builds the elements declared in XAML, so named elements are only usable after this
            // call.
            InitializeComponent();
        }
    }
}
