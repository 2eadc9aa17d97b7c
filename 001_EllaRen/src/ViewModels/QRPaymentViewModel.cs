/*
 * Shows the active payment as a QR code of its payment URL. When the view appears, it subscribes
 * to payment changes and refreshes the active payment in the background. Payment and QRCode are
 * set only from the PaymentChanged handler. A failed refresh, a missing payment or an ended
 * payment closes the view with an error toast. A "device_not_found" error logs the user off
 * instead.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using EllaRen.ViewModels.Base;
using MDTWeb.Handlers;
using MDTWeb.Models;
using Xamarin.Forms;
using QRCoder;
using EllaRen;
using EllaRen.Resources;

namespace EllaRen.ViewModels
{
	public class QRPaymentViewModel : BaseViewModel
	{
		Payment payment;
		ImageSource qrCode;
		private readonly IPaymentHandler paymentHandler;

		public QRPaymentViewModel(IPaymentHandler paymentHandler)
		{
			// Loading starts true, so the view shows progress until the first refresh finishes.
			IsLoading = true;
			this.paymentHandler = paymentHandler;
		}

		public Payment Payment
		{
			get => payment;
			set => SetPropertyAndNotifyChanged(ref payment, value, nameof(Payment));
		}

		public ImageSource QRCode
		{
			get => qrCode;
			set => SetPropertyAndNotifyChanged(ref qrCode, value, nameof(QRCode));
		}

		async Task RefreshActivePayment()
		{
			IsLoading = true;
			var result = null as SolneTor.Rest.RestResponse<Payment>;
			try
			{
				result = await paymentHandler.GetActivePayment(App.MDTClient);
			}
			catch (Exception e)
			{
				Logger.Error("Could not get active payment", e);
				// An exception closes the view with the no-payment toast and returns early, before
				// result is read.
				CloseView(true);
				IsLoading = false;
				return;
			}

			if (result.HasError)
			{
				// Only this exact error text logs the user off. Every other error just closes the
				// view.
				if (result.ErrorMessage == "device_not_found")
				{
					App.LogOff();
					ToastService.LongAlert(AppResources.SessionExpiredMessage);
				}
				else
				{
					CloseView(true);
				}
			}
			IsLoading = false;
		}

		private void CloseView(bool shouldShowError)
		{
			// Popping and the toast are sent to the main thread, since this is called from the
			// background refresh and from the event handler.
			DeviceService.BeginInvokeOnMainThread(async () =>
			{
				await NavigationService.PopAsync();

				if (shouldShowError)
					ToastService.LongAlert(AppResources.NoActivePaymentAvailable);
			});
		}

		private void PaymentHandler_PaymentChanged(object sender, PaymentChangedEventArgs args)
		{

			// A null payment, or one with an end time, closes the view. The error toast is shown
			// only when no payment had been displayed yet, so a payment that simply ended closes
			// silently.
			if (args.Payment == null || args.Payment.EndTime != null)
			{
				CloseView(Payment == null);
				return;
			}
			Payment = args.Payment;
			// Without a non-empty URL, Payment is updated but any previous QR image is kept.
			if (Payment.PaymentUrl != null && Payment.PaymentUrl != "")
			{
				using (var qrGenerator = new QRCodeGenerator())
				{
					using (var qrCode = new BitmapByteQRCode(
						qrGenerator.CreateQrCode(Payment.PaymentUrl, QRCodeGenerator.ECCLevel.Q)))
					{
						// Error correction level Q at 20 pixels per module. The byte array is
						// kept, and each stream request wraps it in a new MemoryStream.
						var qrCodeImage = qrCode.GetGraphic(20);
						QRCode = ImageSource.FromStream(() => new MemoryStream(qrCodeImage));
					}
				}
			}
		}

		public override void OnViewAppearing()
		{
			// The handler is attached before the refresh starts, so a PaymentChanged raised while
			// the refresh runs is still handled.
			paymentHandler.PaymentChanged += PaymentHandler_PaymentChanged;
			Task.Run(async () =>
			{
				await RefreshActivePayment();
			});
			base.OnViewAppearing();
		}

		public override void OnViewDisappearing()
		{
			paymentHandler.PaymentChanged -= PaymentHandler_PaymentChanged;
			base.OnViewDisappearing();
		}
	}
}
