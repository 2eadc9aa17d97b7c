/*
 * Provides the shared base for the app's view models. Its constructor resolves the logger,
 * navigation, analytics, toast, maps, device and app version services once per instance, and
 * subclasses then use them through public readonly fields. Every instance exposes one static
 * AppFeaturesMonitor, and OnViewAppearing forwards to it so the monitor refreshes whenever any
 * view appears. Initialize and OnViewDisappearing are empty hooks for subclasses to override.
 */
using Xamarin.Forms;
using SolneTor;
using EllaRen.Services.Device;
using MDTWeb;
using EllaRen.Services.AppVersion;
using EllaRen.Services.FireBase;
using EllaRen.Services.Maps;
using EllaRen.Services.Navigation;
using EllaRen.Services.PlatformDependency;
using EllaRen.Services.Toast;

namespace EllaRen.ViewModels.Base
{
    public abstract class BaseViewModel : Bindable
    {
        //Variables
        private static readonly AppFeaturesMonitor appFeaturesMonitor = new AppFeaturesMonitor();

        private bool isLoading;

        //Constants
        public const int ButtonRippleEffectDelay = 400;

        /// <summary>
        /// PlatformDependencyContainer is resolved before the lines that use it to create the
        /// analytics, toast, maps and app version services.
        /// </summary>
        protected BaseViewModel()
        {
            Logger                     = ViewModelLocator.Resolve<ILogger>();
            PlatformDependencyContainer = ViewModelLocator.Resolve<IPlatformDependencyContainer>();
            NavigationService          = ViewModelLocator.Resolve<INavigationService>();
            EventLogger                = PlatformDependencyContainer.GetFirebaseAnalytics();
            ToastService               = PlatformDependencyContainer.GetToastService();
            MapsService                = PlatformDependencyContainer.GetMapsService();
            DeviceService              = ViewModelLocator.Resolve<IDeviceService>();
            AppVersionService = PlatformDependencyContainer.GetAppVersionService();
        }

        public virtual void Initialize(object navigationData)
        {
        }

        public virtual void OnViewAppearing()
        {
            // Subclasses that override this must call base so the shared monitor re-reads the
            // notification setting and re-subscribes to payment events; AppFeaturesMonitor
            // overrides it without calling base.
            AppFeaturesMonitor.OnViewAppearing();
        }

        public virtual void OnViewDisappearing()
        {
        }

        public readonly IDeviceService DeviceService;
        public readonly IAppVersionService AppVersionService;
        public readonly IFirebaseAnalytics EventLogger;
        public readonly ILogger Logger;
        public readonly IMapsService MapsService;
        public readonly INavigationService NavigationService;
        public readonly IPlatformDependencyContainer PlatformDependencyContainer;
        public readonly IToastService ToastService;

        /// <summary>
        /// Every view model returns the same static instance, so warning state is shared across all
        /// screens.
        /// </summary>
        public AppFeaturesMonitor AppFeaturesMonitor => appFeaturesMonitor;

        public bool IsLoading
        {
            get => isLoading;
            set
            {
                // Each change is logged before the value is set, including assignments that do not
                // change the value.
                Logger.Debug($"{nameof(IsLoading)} {value}");
                SetPropertyAndNotifyChanged(ref isLoading, value);
            }
        }
    }
}
