/*
 * Compiled XAML page whose markup is loaded by its constructor and which supplies a left bar icon.
 */
using EllaRen.Common;
using EllaRen.Converters;
using EllaRen.ViewModels;
using EllaRen.Views.Custom;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EllaRen.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EditPasswordView : BaseContentPage, ICustomLeftBarItem
	{
		/// <summary>
		/// Explicit implementation, so the icon is readable only through an ICustomLeftBarItem
		/// reference.
		/// </summary>
		string ICustomLeftBarItem.Icon => "arrow_back.png";

		public EditPasswordView()
		{
			InitializeComponent();
		}
	}
}
