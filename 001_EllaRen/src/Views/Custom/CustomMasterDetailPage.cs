/*
 * Master-detail page that exposes a bindable left icon name and hides the navigation bar each time
 * it appears.
 */
using Xamarin.Forms;

namespace EllaRen.Views.Custom
{
    public class CustomMasterDetailPage : MasterDetailPage
    {
        /// <summary>
        /// Defaults to "hamburger.png" when nothing is set or bound.
        /// </summary>
        public static readonly BindableProperty LeftIconProperty =
            BindableProperty.Create(
                nameof(LeftIcon),
                typeof(string),
                defaultBindingMode: BindingMode.OneWay,
                declaringType: typeof(CustomMasterDetailPage),
                defaultValue: "hamburger.png");

        public string LeftIcon
        {
            get => (string)GetValue(LeftIconProperty);
            set => SetValue(LeftIconProperty, value);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs after base.OnAppearing, so the page is shown without a navigation bar when it
            // is hosted in a NavigationPage.
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
