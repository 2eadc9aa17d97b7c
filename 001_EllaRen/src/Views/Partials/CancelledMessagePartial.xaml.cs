/*
 * A reusable content view whose layout comes entirely from its XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EllaRen.Views.Partials
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CancelledMessagePartial : ContentView
    {
        public CancelledMessagePartial()
        {
            // Builds the child elements declared in the paired XAML.
            InitializeComponent();
        }
    }
}
