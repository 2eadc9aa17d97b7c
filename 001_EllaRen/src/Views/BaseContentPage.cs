/*
 * Base page that tells its view model, expected to be a BaseViewModel, when the page appears or
 * disappears, and resolves trip, chat and payment handlers from ViewModelLocator when built.
 */
using EllaRen.ViewModels;
using MDTWeb.Handlers;
using Xamarin.Forms;
using EllaRen.ViewModels.Base;

namespace EllaRen.Views
{
    public class BaseContentPage : ContentPage
    {
        readonly ITripHandler tripHandler;
        readonly IChatMessageHandler chatMessageHandler;
        readonly IPaymentHandler paymentHandler;

        public BaseContentPage()
        {
            // The locator must be set up before any page is constructed.
            tripHandler = ViewModelLocator.Resolve<ITripHandler>();
            chatMessageHandler = ViewModelLocator.Resolve<IChatMessageHandler>();
            paymentHandler = ViewModelLocator.Resolve<IPaymentHandler>();
        }

        /// <summary>
        /// A null BindingContext is skipped, but a binding context of any other type makes the cast
        /// throw.
        /// </summary>
        protected override void OnAppearing()
        {
            ((BaseViewModel)BindingContext)?.OnViewAppearing();
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            ((BaseViewModel)BindingContext)?.OnViewDisappearing();
            base.OnDisappearing();
        }
    }
}
