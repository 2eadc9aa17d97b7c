/*
 * Declares navigation driven by view model types: each target is named by a BaseViewModel subtype,
 * optionally with a parameter object. It covers pushing and popping pages, modals and popups,
 * showing a detail view model within a master one, trimming the back stack, reading the current
 * page and opening a browser. Pops and popup pushes return tasks, while NavigateTo,
 * NavigateToDetailView and ShowModal return void.
 */
using EllaRen.ViewModels.Base;
using Xamarin.Forms;
using System.Threading.Tasks;
using System;

namespace EllaRen.Services.Navigation
{
    public interface INavigationService
    {
        Task PopAsync();

        Task PopModalAsync();

        Task PushPopupAsync<TPopupViewModel>() where TPopupViewModel : BaseViewModel;

        Task PushPopupAsync<TPopupViewModel>(object parameter) where TPopupViewModel : BaseViewModel;

        Task PopPopupAsync();

        void NavigateTo<TViewModel>() where TViewModel : BaseViewModel;

        void NavigateTo<TViewModel>(object parameter) where TViewModel : BaseViewModel;
       
        void NavigateToDetailView<TDetailViewModel, TMasterViewModel>()
            where TDetailViewModel : BaseViewModel
            where TMasterViewModel : BaseViewModel;

        void NavigateToDetailView<TDetailViewModel, TMasterViewModel>(object parameter)
            where TDetailViewModel : BaseViewModel
            where TMasterViewModel : BaseViewModel;

        void ShowModal<TViewModel>(object parameter) where TViewModel : BaseViewModel;

        Task RemoveLastFromBackStackAsync();

        void RemoveBackStack();

        Page GetCurrentPage(bool returnCurrentChildIfAny);

        Task OpenBrowserAsync(Uri uri);
    }
}
