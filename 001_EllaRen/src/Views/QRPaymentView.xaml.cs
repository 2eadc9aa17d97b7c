/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EllaRen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QRPaymentView : BaseContentPage
    {
        public QRPaymentView()
        {
            // Builds the controls declared in the XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
