/*
 * Resource dictionary for the DarkMode theme, filled from its build-time compiled XAML whenever an
 * instance is constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EllaRen.Styles.Themes
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DarkMode : ResourceDictionary
	{
		public DarkMode()
		{
			InitializeComponent();
		}
	}
}
