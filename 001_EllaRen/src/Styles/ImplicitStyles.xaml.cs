/*
 * Code-behind for a XAML resource dictionary whose markup is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EllaRen.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImplicitStyles : ResourceDictionary
    {
        public ImplicitStyles()
        {
            // Loads the entries declared in the paired XAML into this dictionary.
            InitializeComponent();
        }
    }
}
