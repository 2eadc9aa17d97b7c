/*
 * Master-detail main page that logs each change of its menu's presented state to analytics and,
 * whenever it appears, starts a background check that pushes an update popup when the version
 * service reports an update is due. Appearing and disappearing forward to the bound view model and
 * attach or detach the presented-state handler, so changes are only logged while the page is on
 * screen.
 */
using EllaRen.Services.AppVersion;
using EllaRen.Services.FireBase;
using EllaRen.Services.Navigation;
using EllaRen.ViewModels;
using EllaRen.ViewModels.Base;
using EllaRen.ViewModels.Popups;
using EllaRen.Views.Custom;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EllaRen.Views
{
    /// <summary>
    /// Defines the MainPageView
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPageView : CustomMasterDetailPage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MainPageView"/> class.
        /// </summary>
        public MainPageView()
        {
            InitializeComponent();

            IsPresentedChanged += MainPage_IsPresentedChanged;
        }

        /// <summary>
        /// The MainPage_IsPresentedChanged
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="EventArgs"/></param>
        private void MainPage_IsPresentedChanged(object sender, EventArgs e)
        {
            // The logged parameter holds the state after the change, e.g. true once the menu has
            // just opened.
            IDictionary<string, object> parameters = new Dictionary<string, object> { { "IsPresented", IsPresented } };
            // When no analytics implementation is registered, Get yields null and the event is
            // dropped silently.
            DependencyService.Get<IFirebaseAnalytics>()?.LogEvent(nameof(MainPage_IsPresentedChanged), parameters);
        }

        /// <summary>
        /// The OnAppearing
        /// </summary>
        protected override void OnAppearing()
        {
            ((BaseViewModel)BindingContext)?.OnViewAppearing();
            // The constructor already subscribed, so removing first keeps exactly one subscription
            // and each change is logged once.
            IsPresentedChanged -= MainPage_IsPresentedChanged;
            IsPresentedChanged += MainPage_IsPresentedChanged;

            // Check for version
            _ = Task.Run(() => CheckForUpdates());

            base.OnAppearing();
        }

        /// <summary>
        /// The CheckForUpdates
        /// </summary>
        /// <returns>The <see cref="Task"/></returns>
        public static async Task CheckForUpdates()
        {
            IAppVersionService appVersionService = DependencyService.Get<IAppVersionService>();
            INavigationService navigationService = ViewModelLocator.Resolve<INavigationService>();
            // The popup is pushed only when ShouldUpdate returns true for App.MDTClient; otherwise
            // the check ends quietly.
            if (await appVersionService.ShouldUpdate(App.MDTClient))
            {
                await navigationService.PushPopupAsync<UpdatePopupViewModel>();
            }
        }

        /// <summary>
        /// The OnDisappearing
        /// </summary>
        protected override void OnDisappearing()
        {
            ((BaseViewModel)BindingContext)?.OnViewDisappearing();
            // Detaching stops logging while the page is hidden; the next OnAppearing attaches the
            // handler again.
            IsPresentedChanged -= MainPage_IsPresentedChanged;
            base.OnDisappearing();
        }
    }
}
