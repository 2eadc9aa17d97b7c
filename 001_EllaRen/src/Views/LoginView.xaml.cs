/*
 * Login page code-behind: builds its XAML layout, then logs a debug entry through a logger
 * resolved from the view-model locator.
 */
using SolneTor;
using MDTWeb;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using EllaRen.ViewModels;

namespace EllaRen.Views
{
    [XamlCompilation( XamlCompilationOptions.Compile )]
    public partial class LoginView : ContentPage
    {
        private readonly ILogger logger = ViewModelLocator.Resolve<ILogger>();

        public LoginView( )
        {
            // Must run first so elements declared in XAML exist before code touches them.
            InitializeComponent();

            logger.Debug( "LoginView" );
        }

    }
}
