/*
 * Code-behind for a XAML view compiled at build time; construction only loads its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using EllaRen.Models;

namespace EllaRen.Views.Partials
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BreakPartial : ContentView
    {
		public BreakPartial()
		{
			// Builds the XAML content; named elements stay null until this runs.
			InitializeComponent();
		}
	}
}
