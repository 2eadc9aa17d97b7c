using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EllaRen.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExplicitStyles : ResourceDictionary
    {
        public ExplicitStyles()
        {
            // Loads the styles declared in the XAML; without it, this dictionary stays empty.
            InitializeComponent();
        }
    }
}
