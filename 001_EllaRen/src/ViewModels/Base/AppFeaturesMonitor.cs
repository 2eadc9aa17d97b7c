/*
 * Tracks three app-wide conditions (internet access, whether notifications are enabled, and
 * whether a payment is running) and turns them into a single VisibleWarning value that a view can
 * bind to. Connection changes arrive from DeviceService for the object's whole lifetime. Payment
 * changes are only received between OnViewAppearing and OnViewDisappearing. OnViewAppearing also
 * re-reads the notification setting and creates the cancellation source that the payment handler
 * uses, so it must run before any payment event is handled. Each setter also raises a change for
 * VisibleWarning, which keeps the warning in step with its inputs.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using EllaRen.Resources;
using EllaRen.Services.AppSettings;
using MDTWeb.Handlers;
using Xamarin.Forms;

namespace EllaRen.ViewModels.Base
{
    public class AppFeaturesMonitor : BaseViewModel
    {
        #region variables

        private readonly IAppSettingsService AppSettingsService;

        private readonly IPaymentHandler paymentHandler;

        private bool hasInternetAccess;

        private bool isNotificationEnabled;

        private bool hasActivePayment;

        #endregion

        #region Constructor

        public AppFeaturesMonitor()
        {
            // With these defaults VisibleWarning starts as None until a setting or an event
            // reports otherwise.
            isNotificationEnabled = true;
            hasInternetAccess = true;
            hasActivePayment = false;
            AppSettingsService = PlatformDependencyContainer.GetDeviceSettingsService();
            // On one tap both branches can run: if notifications are off and a payment is active,
            // the settings page opens and the payment page is navigated to.
            WarningInteractionCommand = new Command(() =>
                                                    {
                                                        if (!IsNotificationEnabled)
                                                        {
                                                            AppSettingsService.OpenAppSettings(
                                                                                               AppSetting
                                                                                                   .Notifications);
                                                        }

                                                        if (HasActivePayment)
                                                        {
                                                            NavigationService.NavigateTo<QRPaymentViewModel>();
                                                        }
                                                    });
            // The payment handler is only stored here; its PaymentChanged subscription is made in
            // OnViewAppearing.
            paymentHandler = ViewModelLocator.Resolve<IPaymentHandler>();
            // This subscription is made once here rather than per view, so connection changes keep
            // updating the warning while views come and go.
            DeviceService.ConnectionChanged += DeviceService_ConnectionChanged;
        }

        #endregion

        #region Public Properties

        public ICommand WarningInteractionCommand { get; }

        /// <summary>
        /// Checks run in priority order, so only the most important warning shows: with no internet
        /// and an active payment the result is NoInternet, and ActivePayment appears only once both
        /// connectivity and notifications are fine.
        /// </summary>
        public VisibleWarning VisibleWarning
        {
            get
            {
                if (!HasInternetAccess)
                {
                    return VisibleWarning.NoInternet;
                }

                if (!IsNotificationEnabled)
                {
                    return VisibleWarning.NoNotifications;
                }

                if (HasActivePayment)
                {
                    return VisibleWarning.ActivePayment;
                }

                return VisibleWarning.None;
            }
        }

        public bool IsNotificationEnabled
        {
            get => isNotificationEnabled;
            set
            {
                // VisibleWarning is derived from this value and raises no change of its own, so it
                // is notified together with this property.
                SetPropertyAndNotifyChangedProperties(ref isNotificationEnabled, value, nameof(IsNotificationEnabled),
                                                      nameof(VisibleWarning));
            }
        }

        public bool HasInternetAccess
        {
            get => hasInternetAccess;
            set
            {
                SetPropertyAndNotifyChangedProperties(ref hasInternetAccess, value, nameof(HasInternetAccess),
                                                      nameof(VisibleWarning));
            }
        }

        public bool HasActivePayment
        {
            get => hasActivePayment;
            set
            {
                SetPropertyAndNotifyChangedProperties(ref hasActivePayment, value, nameof(HasActivePayment),
                                                      nameof(VisibleWarning));
            }
        }

        #endregion

        #region Event handler

        private void DeviceService_ConnectionChanged(bool hasInternet)
        {
            HasInternetAccess = hasInternet;
        }

        /// <summary>
        /// The lock serialises payment events so the check-then-schedule step and the replacement
        /// of the token source do not interleave.
        /// </summary>
        private readonly object paymentLock = new object();
        /// <summary>
        /// Created in OnViewAppearing and replaced after each cancel; a pending delayed show holds
        /// this token.
        /// </summary>
        private CancellationTokenSource paymentChangeCancellationTokenSource;

        private void PaymentHandler_PaymentChanged(object sender, PaymentChangedEventArgs args)
        {
            // A payment counts as active only while it exists and has no EndTime; a null payment
            // or one with an end time means inactive.
            var hasActivePayment = args.Payment != null && !args.Payment.EndTime.HasValue;
            lock (paymentLock)
            {
                // Only a switch from inactive to active is delayed by 5 seconds; every other case
                // (ending, or an update while already active) is applied at once.
                if (hasActivePayment && !HasActivePayment)
                {
                    try
                    {
                        Task.Run(async () =>
                                 {
                                     // If the payment already ended before the task started, the
                                     // delayed show is skipped entirely.
                                     paymentChangeCancellationTokenSource.Token.ThrowIfCancellationRequested();
                                     await Task.Delay(5000,
                                                      paymentChangeCancellationTokenSource.Token);
                                     // The property raises binding notifications, so it is set on
                                     // the main thread rather than on the task's thread.
                                     DeviceService.BeginInvokeOnMainThread(() =>
                                                                           HasActivePayment = hasActivePayment);
                                 }, paymentChangeCancellationTokenSource.Token);
                    }
                    catch (OperationCanceledException e)
                    {
                        Logger.Error("Payment change cancelled", e);
                    }
                }
                else
                {
                    // A payment that ends within the delay cancels its pending show.
                    paymentChangeCancellationTokenSource?.Cancel();
                    // A cancelled source cannot be reset, so a fresh one is needed for the next
                    // delayed show.
                    paymentChangeCancellationTokenSource = new CancellationTokenSource();
                    DeviceService.BeginInvokeOnMainThread(() =>
                                                          HasActivePayment = hasActivePayment);
                }
            }
        }

        #endregion

        public override void OnViewAppearing()
        {
            // Gives payment events a token before subscribing, because
            // PaymentHandler_PaymentChanged reads it without a null check on the delayed path.
            paymentChangeCancellationTokenSource = new CancellationTokenSource();
            IsNotificationEnabled = AppSettingsService.AreNotificationsEnabled();
            // Every view appearing calls this, so an earlier subscription is replaced, not added to.
            paymentHandler.PaymentChanged -= PaymentHandler_PaymentChanged;
            paymentHandler.PaymentChanged += PaymentHandler_PaymentChanged;
        }


        public override void OnViewDisappearing()
        {
            paymentHandler.PaymentChanged -= PaymentHandler_PaymentChanged;
            // Cancels a pending delayed show so it does not fire after the view has gone.
            paymentChangeCancellationTokenSource.Cancel();
            base.OnViewDisappearing();
        }
    }
}
