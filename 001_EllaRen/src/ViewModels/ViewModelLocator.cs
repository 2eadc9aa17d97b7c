/*
 * Holds one static TinyIoC container that maps view models, data handlers and app services. It
 * also binds a view model to any view that sets the AutoWireViewModel attached property. The
 * static constructor fills the container before any member is used, so Resolve and the
 * naming-based wiring see these registrations. UpdateDependency lets callers replace a
 * registration at run time and get back the newly resolved instance.
 */
using System;
using System.Globalization;
using System.Reflection;
using EllaRen.Services.Device;
using EllaRen.Services.Dialog;
using EllaRen.Services.Navigation;
using EllaRen.Services.PlatformDependency;
using EllaRen.Services.Settings;
using EllaRen.SQLite;
using SolneTor;
using MDTWeb.Handlers;
using TinyIoC;
using Xamarin.Forms;
using Logger = SolneTor.Logger;

namespace EllaRen.ViewModels
{
    public static class ViewModelLocator
    {
        static ViewModelLocator()
        {
            container = new TinyIoCContainer();

            container.Register<LoginViewModel>();
            container.Register<MenuViewModel>();
            container.Register<SettingsViewModel>();
            container.Register<TripsViewModel>();
            container.Register<TripDetailViewModel>();
            container.Register<ForgotPasswordViewModel>();
            container.Register<EditPasswordViewModel>();
            container.Register<MainPageViewModel>();
            container.Register<ChatViewModel>();
            container.Register<AboutViewModel>();
            container.Register<CheckListViewModel>();
            container.Register<QRPaymentViewModel>();

            // Handlers are registered as existing objects taken from their Instance members, so
            // resolving one returns that same object instead of building a new one.
            container.Register<IUserAccountHandler>(UserAccountHandler.Instance);
            container.Register<ITripHandler>(TripHandler.Instance);
            container.Register<IAppVersionHandler>(AppVersionHandler.Instance);
            container.Register<IPaymentHandler>(PaymentHandler.Instance);
            container.Register<IShiftHandler>(ShiftHandler.Instance);
            container.Register<IChatMessageHandler>(ChatMessageHandler.Instance);

            // Services are mapped from interface to implementation and marked as singletons: the
            // first Resolve creates the object, and later calls share it.
            RegisterSingleton<IPlatformDependencyContainer, PlatformDependencyContainer>();
            RegisterSingleton<INavigationService, NavigationService>();
            RegisterSingleton<IDeviceService, CurrentDeviceService>();
            RegisterSingleton<IDialogService, DialogService>();
            RegisterSingleton<ISettingsService, SettingsService>();
            RegisterSingleton<IJalmetecRemoteDbConnection, JalmetecRemoteDbConnection>();
            RegisterSingleton<ILogger, Logger>();
        }

        #region private

        /// <summary>
        /// Shared by every static member and created once in the static constructor.
        /// </summary>
        private static readonly TinyIoCContainer container;

        #endregion

        #region Properties

        public static readonly BindableProperty AutoWireViewModelProperty =
            BindableProperty.CreateAttached("AutoWireViewModel", typeof(bool), typeof(ViewModelLocator), default(bool), propertyChanged: OnAutoWireViewModelChanged);

        /// <summary>
        /// Registers the given object for TInterfaceType, replacing any earlier mapping for that
        /// type, then resolves it back, so the caller receives the instance it passed in.
        /// </summary>
        public static TInterfaceType UpdateDependency<TInterfaceType>(TInterfaceType instance) where TInterfaceType : class
        {
            container.Register(instance);
            return container.Resolve<TInterfaceType>();
        }

        /// <summary>
        /// Maps TInterfaceType to a new implementation type and resolves it at once, so the
        /// returned object is built from TInterfaceImplementation.
        /// </summary>
        public static TInterfaceType UpdateDependency<TInterfaceType, TInterfaceImplementation>() where TInterfaceType : class
            where TInterfaceImplementation : class, TInterfaceType
        {
            container.Register(typeof(TInterfaceType), typeof(TInterfaceImplementation));
            return container.Resolve<TInterfaceType>();
        }

        public static bool GetAutoWireViewModel(BindableObject bindable)
        {
            return (bool)bindable?.GetValue(AutoWireViewModelProperty);
        }

        public static void SetAutoWireViewModel(BindableObject bindable, bool value)
        {
            bindable?.SetValue(AutoWireViewModelProperty, value);
        }

        #endregion

        public static void RegisterSingleton<TInterface, T>() where TInterface : class where T : class, TInterface
        {
            container.Register<TInterface, T>().AsSingleton();
        }

        public static T Resolve<T>() where T : class
        {
            return container.Resolve<T>();
        }

        /// <summary>
        /// Acts only on Elements. The view model is found by naming convention and must live in the
        /// view's own assembly, because the type name is qualified with that assembly's full name.
        /// </summary>
        private static void OnAutoWireViewModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is Element view)) return;

            var viewType = view.GetType();
            // Example: "EllaRen.Views.AboutView" becomes "EllaRen.ViewModels.AboutView", and with
            // "Model" appended "EllaRen.ViewModels.AboutViewModel".
            var viewName = viewType.FullName.Replace(".Views.", ".ViewModels.");
            var viewAssemblyName = viewType.GetTypeInfo().Assembly.FullName;
            var viewModelName = string.Format(CultureInfo.InvariantCulture, "{0}Model, {1}", viewName, viewAssemblyName);

            // If no type matches the derived name, the view keeps its current BindingContext.
            var viewModelType = Type.GetType(viewModelName);
            if (viewModelType == null)
            {
                return;
            }

            // Resolving through the container lets it supply the view model's constructor
            // dependencies.
            var viewModel = container.Resolve(viewModelType);
            view.BindingContext = viewModel;
        }
    }
}
