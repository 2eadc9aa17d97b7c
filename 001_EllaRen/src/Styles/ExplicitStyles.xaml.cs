/*
 * Defines a resource dictionary whose contents come from the Styles/ExplicitStyles.xaml resource
 * that the assembly attribute above ties to this type.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

// Styles/ExplicitStyles.xaml, which General merges, is this class: its dictionary is built in code.
[assembly: XamlResourceId("EllaRen.Styles.ExplicitStyles.xaml", "Styles/ExplicitStyles.xaml", typeof(EllaRen.Styles.ExplicitStyles))]

namespace EllaRen.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath ("Styles\\ExplicitStyles.xaml")]
    public partial class ExplicitStyles : ResourceDictionary
    {
        public ExplicitStyles()
        {
            InitializeComponent();
        }

        private void __InitComponentRuntime() {
            // LoadFromXaml finds the XAML through that assembly-level resource id for this type
            // and fills this instance with its entries.
            Xamarin.Forms.Xaml.Extensions.LoadFromXaml (this, typeof(global::EllaRen.Styles.ExplicitStyles));
        }
    }
}
