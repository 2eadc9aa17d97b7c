/*
 * Code-behind for a chat collection item template whose layout is defined in compiled XAML.
 */
namespace EllaRen.Views.Templates.ChatTemplates
{
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DriverCheckListTemplate : BaseCollectionViewItemTemplate
    {
        public DriverCheckListTemplate()
        {
            // Builds the controls declared in XAML, so it must run before any of them are used.
            InitializeComponent();
        }
    }
}
