using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using EllaRen.Common;
using EllaRen.Services.Crashlytics;
using EllaRen.Services.FireBase;
using EllaRen.Services.PlatformDependency;
using EllaRen.Services.Toast;
using EllaRen.ViewModels;
using EllaRen.Views.Custom;
using MDTWeb.Handlers;
using SolneTor;
using SolneTor.Rest;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using EllaRen.Resources;

namespace EllaRen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TripDetailView : BaseContentPage, ICustomLeftBarItem
    {
        /// <summary>
        /// Icon shown in the left bar slot.
        /// </summary>
        string ICustomLeftBarItem.Icon => "arrow_back.png";

        private readonly ILogger logger = ViewModelLocator.Resolve<ILogger>();
        private readonly string cancelText;
        private readonly IFirebaseAnalytics firebaseAnalytics;
        private readonly IToastService toastService;
        private readonly ICrashlytics crashlytics;

        public TripDetailView()
        {
            InitializeComponent();

            cancelText = AppResources.Cancel;

            var platformDependencyContainer = ViewModelLocator.Resolve<IPlatformDependencyContainer>();
            firebaseAnalytics = platformDependencyContainer.GetFirebaseAnalytics();
            toastService = platformDependencyContainer.GetToastService();
            crashlytics = platformDependencyContainer.GetCrashlytics();
        }

        private async void CallCustomerAsync(TripDetailViewModel viewModel)
        {
            var callNumbers = viewModel.TripModel.PhoneNumbers.Select(it => it.ToString()).ToArray();

            string temp;
            // With exactly one number no sheet is shown; with zero numbers the sheet opens with
            // only Cancel, so nothing is dialled.
            if (callNumbers.Length == 1)
            {
                temp = callNumbers[0];
            }
            else
            {
                // The pressed button's text is returned, so Cancel is recognised by comparing
                // against the same cancelText passed in; a null or empty result (sheet dismissed)
                // is treated the same way.
                temp = await DisplayActionSheet(AppResources.PickPhoneNumber, cancelText, null, callNumbers);
                if (string.IsNullOrEmpty(temp) || temp == cancelText)
                {
                    return;
                }
            }

            // The picked display string is parsed back into a PhoneNumberModel so only its Number
            // part is passed to the dialer.
            Call(new MDTWeb.Models.PhoneNumbers.PhoneNumberModel(temp).Number);

            var logDictionary = new Dictionary<string, object>
            {
                { "TripId", viewModel.TripModel.TripId },
                { "OrderNumber", viewModel.TripModel.OrderNumber }
            };

            // Logged even when Call failed, since Call catches its own errors and reports them by
            // toast.
            firebaseAnalytics?.LogEvent(nameof(CallCustomerAsync), logDictionary);
        }

        private void Call(string number)
        {
            try
            {
                PhoneDialer.Open(number);
            }
            catch (FeatureNotSupportedException exc)
            {
                logger.Error("Could not open phone dialer", exc);
                toastService.ShortAlert(AppResources.PhoneDialerNotSupported);
            }
            catch (Exception exc) // Other error has occurred.
            {
                logger.Error("Could not open phone dialer", exc);
                toastService.ShortAlert(AppResources.ExceptionDefault);
            }
        }

        protected async void OnReportNoShowAsync(TripDetailViewModel model)
        {
            if (model == null)
            {
                return;
            }

            var dialog = new NoShowDialog(this);
            await dialog.Show();

            // Cancelling the dialog skips the request, the toast and the analytics event.
            if (dialog.UserCancelled)
            {
                return;
            }

            var tripHandler = ViewModelLocator.Resolve<ITripHandler>();

            RestResponse<Empty> response = null;

            // Any exception leaves response null, which falls through to the failure toast below.
            try
            {
                response = await tripHandler.ReportNoShow(App.MDTClient, model.TripModel.OrderNumber, dialog.PickedReasonId);
            }
            catch (Exception exc)
            {
                logger.Error("Could not report no show", exc);
            }

            if (response != null)
            {
                // A response with an error shows no toast but is still logged, with its
                // ErrorMessage.
                if (!response.HasError)
                {
                    // PickedReasonId must be a valid key into ReportNoShowReasons or this lookup
                    // throws.
                    toastService.ShortAlert(string.Format(CultureInfo.InvariantCulture,
                        AppResources.ReportNoShowSucceeded, NoShowDialog.ReportNoShowReasons[dialog.PickedReasonId]));
                }

                var logDictionary = new Dictionary<string, object>
                {
                    { "TripId", model.TripModel.TripId },
                    { "OrderNumber", model.TripModel.OrderNumber },
                    { "ErrorMessage", response?.ErrorMessage }
                };
                firebaseAnalytics?.LogEvent(nameof(OnReportNoShowAsync), logDictionary);
            }
            else
            {
                toastService.ShortAlert(AppResources.ReportNoShowFailed);
            }
        }

        protected override void OnAppearing()
        {
            // Subscriptions live only while the page is visible, so messages sent while it is
            // hidden are not handled here.
            MessagingCenter.Subscribe<TripDetailViewModel>(this, "ReportNoShowPickerDialog", OnReportNoShowAsync);
            MessagingCenter.Subscribe<TripDetailViewModel>(this, "PhoneNumberPickerDialog", CallCustomerAsync);

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // Unsubscribing by the same sender type and message names keeps repeated appearances
            // from stacking duplicate handlers.
            MessagingCenter.Unsubscribe<TripDetailViewModel>(this, "ReportNoShowPickerDialog");
            MessagingCenter.Unsubscribe<TripDetailViewModel>(this, "PhoneNumberPickerDialog");

            base.OnDisappearing();
        }
    }
}
