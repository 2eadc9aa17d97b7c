/*
 * Code-behind for an Expander subclass whose XAML layout is compiled at build time.
 */
using EllaRen.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EllaRen.Views.Partials
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PendingTripsDialog : Expander
    {
        public PendingTripsDialog()
        {
            // Builds the XAML-defined content, so named children exist only after this call.
            InitializeComponent();
        }
    }
}
