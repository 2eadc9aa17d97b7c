/*
 * Code-behind for a compiled XAML page that builds its layout when constructed and supplies a
 * back-arrow image name for its left bar item.
 */
using EllaRen.Views.Custom;
using Xamarin.Forms.Xaml;

namespace EllaRen.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPasswordView : BaseContentPage, ICustomLeftBarItem
    {
        public ForgotPasswordView()
        {
            InitializeComponent();
        }

		protected override void OnAppearing()
		{
            base.OnAppearing();
		}

		/// <summary>
		/// Implemented explicitly, so this icon is reachable only through an ICustomLeftBarItem
		/// reference, not through the page type itself.
		/// </summary>
		string ICustomLeftBarItem.Icon => "arrow_back.png";
    }
}
