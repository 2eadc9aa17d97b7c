using Xamarin.Forms.Xaml;

namespace EllaRen.Styles {
    [XamlCompilation (XamlCompilationOptions.Compile)]
    [XamlFilePath ("Styles\\ExplicitStyles.xaml")]
    public partial class ExplicitStyles : Xamarin.Forms.ResourceDictionary {
        /// <summary>
        /// Fills this dictionary by parsing its XAML at run time.
        /// </summary>
        private void __InitComponentRuntime() {
            Xamarin.Forms.Xaml.Extensions.LoadFromXaml (this, typeof(global::EllaRen.Styles.ExplicitStyles));
        }
    }
}
