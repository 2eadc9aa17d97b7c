/*
 * Maps view model types to page types by naming convention and drives Xamarin.Forms navigation. It
 * can replace the root of, or push onto, the main CustomNavigationView, set master-detail detail
 * pages, and show modals and Rg.Plugins popups. Each request builds its page through CreatePage,
 * which relies on GetPageTypeForViewModel. Where the page's binding context is a BaseViewModel,
 * Initialize is then called on it with the caller's parameter. Plain and detail navigation run
 * their page changes on the main thread, inline or via BeginInvokeOnMainThread. The pop and
 * back-stack helpers act on the current MainPage's navigation.
 */
using Rg.Plugins.Popup.Extensions;
using System;
using System.Globalization;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using SolneTor;
using EllaRen.Views;
using EllaRen.ViewModels;
using EllaRen.ViewModels.Base;

namespace EllaRen.Services.Navigation
{
    public class NavigationService : INavigationService
    {
        /// <summary>
        /// Resolved once per instance, when the field is initialized.
        /// </summary>
        private readonly ILogger logger = ViewModelLocator.Resolve<ILogger>();

        #region Public interface methods

        public void NavigateTo<TViewModel>() where TViewModel : BaseViewModel
        {
            InternalNavigateTo(typeof(TViewModel), null);
        }

        public void NavigateTo<TViewModel>(object parameter) where TViewModel : BaseViewModel
        {
            InternalNavigateTo(typeof(TViewModel), parameter);
        }

        
        public void NavigateToDetailView<TDetailViewModel, TMasterViewModel>()
            where TDetailViewModel : BaseViewModel
            where TMasterViewModel : BaseViewModel
        {
            InternalNavigateToDetailView(typeof(TDetailViewModel), typeof(TMasterViewModel), null);
        }

        public void NavigateToDetailView<TDetailViewModel, TMasterViewModel>(object parameter)
            where TDetailViewModel : BaseViewModel
            where TMasterViewModel : BaseViewModel
        {
            InternalNavigateToDetailView(typeof(TDetailViewModel), typeof(TMasterViewModel), parameter);
        }

        public void ShowModal<TViewModel>(object parameter) where TViewModel : BaseViewModel
        {
            InternalShowModal(typeof(TViewModel), parameter);
        }

        public Task PushPopupAsync<TPopupViewModel>() where TPopupViewModel : BaseViewModel
        {
            return InternalPushPopupAsync(typeof(TPopupViewModel));
        }

        public Task PushPopupAsync<TPopupViewModel>(object parameter) where TPopupViewModel : BaseViewModel
        {
            return InternalPushPopupAsync(typeof(TPopupViewModel), parameter);
        }

        public Task PopModalAsync()
        {
            return Application.Current.MainPage.Navigation.PopModalAsync();
        }

        public Task PopAsync()
        {
            // When MainPage is null, the null-conditional makes this return null instead of a
            // Task.
            return Application.Current.MainPage?.Navigation.PopAsync();
        }

        public Task PopPopupAsync()
        {
            return Application.Current.MainPage?.Navigation.PopPopupAsync();
        }

        public Task RemoveLastFromBackStackAsync()
        {
            var mainPage = Application.Current.MainPage;

            // Removes the page just below the top, so a stack [A, B, C] becomes [A, C]; the stack
            // needs at least two pages.
            Application.Current.MainPage?.Navigation.RemovePage(
                mainPage.Navigation.NavigationStack[mainPage.Navigation.NavigationStack.Count - 2]);

            // Completes synchronously.
            return Task.FromResult(true);
        }

        public void RemoveBackStack()
        {
            var mainPage = Application.Current.MainPage;

            if (mainPage == null)
                return;

            // Walks down from the second-from-top page so the top page stays, and each removal
            // only shifts entries above the index still to visit. For example, [A, B, C] loses B
            // at i=1, then A at i=0, leaving [C].
            for (var i = mainPage.Navigation.NavigationStack.Count - 2; i >= 0; i--)
            {
                var page = mainPage.Navigation.NavigationStack[i];

                mainPage.Navigation.RemovePage(page);
            }
        }

        public Page GetCurrentPage(bool returnCurrentChildIfAny)
        {
            // Yields null when the main page is not a CustomNavigationView.
            var customNav = Application.Current.MainPage as CustomNavigationView;

            var mainTab = customNav?.CurrentPage;

            // When a child is requested and the top page is a MasterDetailPage, returns the top of
            // its detail navigation, or null if the detail is not a CustomNavigationView.
            if (returnCurrentChildIfAny && mainTab is MasterDetailPage currentPage)
            {
                return (currentPage.Detail as CustomNavigationView)?.CurrentPage;
            }

            return mainTab;
        }

        public async Task OpenBrowserAsync(Uri uri)
        {
            // The browser is opened on the main thread, and the returned task completes once the
            // open call finishes.
            await Xamarin.Forms.Device.InvokeOnMainThreadAsync(async () =>
            {
                await Browser.OpenAsync(uri);
            });
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Derives the page type by removing every "Model" from the view model's full name and
        /// looking it up in the view model's assembly, e.g. "EllaRen.ViewModels.LoginViewModel"
        /// becomes "EllaRen.Views.LoginView". Returns null when nothing is removed or no such type
        /// exists.
        /// </summary>
        public static Type GetPageTypeForViewModel(Type viewModelType)
        {
            if (viewModelType == null || viewModelType.FullName == null)
                return null;

            var viewName = viewModelType.FullName.Replace("Model", string.Empty);

            if (viewName == viewModelType.FullName) return null;

            var viewModelAssemblyName = viewModelType.GetTypeInfo().Assembly.FullName;

            return Type.GetType(string.Format(CultureInfo.InvariantCulture, "{0}, {1}", viewName, viewModelAssemblyName));
        }

        private void InternalNavigateTo(Type viewModelType, object parameter)
        {
            // The page is created on the calling thread before any main-thread hop, so a missing
            // page type throws here, synchronously.
            var page = CreatePage(viewModelType);
            Page current = null;

            logger.Debug("InternalNavigateTo " + viewModelType.Name);
            
            Action navigateAct = () => {

                // The login page always becomes a fresh root, discarding the existing stack.
                if (page is LoginView)
                {
                    Application.Current.MainPage = new CustomNavigationView(page);
                }
                else
                {
                    var castedView = Application.Current.MainPage as CustomNavigationView;

                    current = castedView?.CurrentPage;

                    if (castedView == null)
                    {
                        Application.Current.MainPage = new CustomNavigationView(page);
                    }
                    else if (current.GetType() != page.GetType())
                    {
                        // The push is not awaited, so Initialize below may run while the push is
                        // still in progress.
                        castedView.PushAsync(page);
                    }
                    else
                    {
                        // When the top page already has the new page's type, nothing is pushed and
                        // Initialize is skipped; the newly created page is dropped.
                        return;
                    }
                }

                if (page.BindingContext is BaseViewModel) {
                    ((BaseViewModel)page.BindingContext).Initialize(parameter);
                }

                // current is the top page before the push, so a master-detail page being left has
                // its menu closed; after a root replacement, current stays null.
                if (current is MasterDetailPage)
                {
                    ((MasterDetailPage) current).IsPresented = false;
                }
            };


            // Runs inline when already on the main thread; otherwise the action is queued to it.
            if (MainThread.IsMainThread)
                navigateAct();
            else
                Xamarin.Forms.Device.BeginInvokeOnMainThread(navigateAct);
        }

        private void InternalShowModal(Type viewModelType, object parameter)
        {
            // The modal path initializes the view model before pushing and does not switch
            // threads; the push is not awaited and is skipped when the main page is not a
            // CustomNavigationView.
            var page = CreatePage(viewModelType);
            var viewModel = page.BindingContext as BaseViewModel;
            viewModel?.Initialize(parameter);
            var castedView = Application.Current.MainPage as CustomNavigationView;
            castedView?.Navigation.PushModalAsync(page);
        }

        private void InternalNavigateToDetailView(Type detailViewModelType, Type masterViewModelType, object parameter)
        {
            var detailPage = CreatePage(detailViewModelType);
            
            Action action = () =>
            {
                // Reuses a master-detail page already on top of the main navigation, if there is
                // one.
                MasterDetailPage master = (Application.Current.MainPage as CustomNavigationView)?.CurrentPage as MasterDetailPage;

                if (master == null)
                {
                    // If the master view model's page is not a MasterDetailPage, the code falls
                    // back to plain navigation, which creates a second detail page and drops the
                    // first.
                    master = CreatePage(masterViewModelType) as MasterDetailPage;
                    
                    if (master == null)
                    {
                        InternalNavigateTo(detailViewModelType, parameter);
                        return;
                    }

                    // The new master replaces the whole existing stack as root.
                    Application.Current.MainPage = new CustomNavigationView(master);
                }
                logger.Debug("InternalNavigateToDetailView " + detailViewModelType.Name);
                
                // Each call wraps the detail in a new navigation view, replacing the detail's
                // previous history.
                master.Detail = new CustomNavigationView(detailPage);
                master.IsPresented = false;

                if (detailPage.BindingContext is BaseViewModel viewModel)
                {
                    viewModel.Initialize(parameter);
                }
            };

            // Off the main thread the action is marshalled to it, on every platform.
            if (!MainThread.IsMainThread)
                Xamarin.Forms.Device.BeginInvokeOnMainThread(action);
            else
                action.Invoke();
        }

        private Task InternalPushPopupAsync(Type viewModelType, object parameter = null)
        {
            // A page type that is not a PopupPage yields a completed task and nothing is shown.
            if (CreatePage(viewModelType) is Rg.Plugins.Popup.Pages.PopupPage popup)
            {
                // The binding context is replaced by a new instance of the view model type, built
                // through its parameterless constructor, whatever the page set in its own
                // constructor.
                popup.BindingContext = Activator.CreateInstance(viewModelType);

                var mainPage = Application.Current.MainPage;

                if (mainPage != null)
                {
                    if (popup.BindingContext is BaseViewModel viewModel)
                    {
                        viewModel.Initialize(parameter);
                    }

                    return mainPage.Navigation.PushPopupAsync(popup);
                }
            }

            // Also reached when there is no main page to push the popup onto.
            return Task.FromResult(true);
        }

        private static Page CreatePage(Type viewModelType)
        {
            var pageType = GetPageTypeForViewModel(viewModelType);

            if (pageType == null)
            {
                throw new Exception($"Cannot locate page type for {viewModelType}");
            }

            // The page type needs a public parameterless constructor; a type that is not a Page
            // yields null through the as cast.
            return Activator.CreateInstance(pageType) as Page;
        }

        #endregion
    }
}
