/*
 * Focuses the navigation software picker when the settings view model sends the open-picker
 * message, listening only between the page appearing and disappearing.
 */
using EllaRen.ViewModels;
using EllaRen.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EllaRen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsView : BaseContentPage
    {
        public SettingsView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Paired with the unsubscribe on disappearing, so returning to the page never stacks
            // duplicate handlers.
            MessagingCenter.Subscribe<SettingsViewModel>(this, MessageKeys.OpenNavigationPickerAction, viewModel =>
            {
                NavigationSoftwarePicker.Focus();
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Messages sent while the page is hidden no longer reach it.
            MessagingCenter.Unsubscribe<SettingsViewModel>(this, MessageKeys.OpenNavigationPickerAction);
        }
    }
}
