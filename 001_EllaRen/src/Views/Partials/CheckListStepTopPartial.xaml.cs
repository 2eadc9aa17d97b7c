/*
 * Code-behind for a content view whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EllaRen.Views.Partials
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckListStepTopPartial : ContentView
    {
        public CheckListStepTopPartial()
        {
            // Builds the XAML-declared children; skipping it leaves the view empty.
            InitializeComponent();
        }
    }
}
