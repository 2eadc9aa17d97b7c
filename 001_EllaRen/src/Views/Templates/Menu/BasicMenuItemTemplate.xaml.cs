/*
 * Code-behind for a menu list item template whose layout comes from XAML compiled at build time.
 */
namespace EllaRen.Views.Templates.Menu {
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class BasicMenuItemTemplate : global::EllaRen.Views.Templates.BaseListItemTemplate {
        
        public BasicMenuItemTemplate() {
            // Builds the XAML-defined visual tree; named elements stay null until this runs.
            this.InitializeComponent();
        }
	}
}
