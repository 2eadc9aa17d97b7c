/*
 * Xamarin.Forms content view whose layout comes from compiled XAML, which the constructor loads.
 */
namespace EllaRen.Views.Templates.CheckListTemplates {
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class MultipleChoiceTemplate : global::Xamarin.Forms.ContentView {
        
        public MultipleChoiceTemplate() {
            // Without this call, the child views declared in the XAML are never created.
            this.InitializeComponent();
        }
    }
}
