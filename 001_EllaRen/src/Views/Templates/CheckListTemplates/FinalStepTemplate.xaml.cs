/*
 * Code-behind for the checklist's final-step XAML view; constructing it only loads the compiled
 * markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EllaRen.Views.Templates.CheckListTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FinalStepTemplate : ContentView
    {
        public FinalStepTemplate()
        {
            InitializeComponent ();
        }
    }
}
