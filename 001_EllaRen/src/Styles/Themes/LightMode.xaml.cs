/*
 * Resource dictionary for the LightMode theme, filled from its build-time compiled XAML whenever
 * an instance is constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EllaRen.Styles.Themes
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LightMode : ResourceDictionary
	{
		public LightMode()
		{
			InitializeComponent();
		}
	}
}
