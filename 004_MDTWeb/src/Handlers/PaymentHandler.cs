/*
 * Fetches the active payment or the status of one payment. After each non-null response without an
 * error, it raises PaymentChanged with the returned payment and then returns the response.
 * Subscribers therefore hear of every successful fetch, even when the payment has not changed.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using SolneTor.Rest;
using MDTWeb.Service;
using MDTWeb.Service.Requests;
using MDTWeb.Models;

namespace MDTWeb.Handlers
{
    public class PaymentHandler : IPaymentHandler
    {
        public static PaymentHandler Instance { get; } = new PaymentHandler();

        public event EventHandler<PaymentChangedEventArgs> PaymentChanged;

        public static readonly string Entity = "payment";
        /// <summary>
        /// Static initializers run in textual order, so Entity must stay above these two; ActiveUri
        /// becomes "api/payment/active" and StatusUri "api/payment/status".
        /// </summary>
        public static readonly string ActiveUri = $"api/{Entity}/active";
        public static readonly string StatusUri = $"api/{Entity}/status";

        public async Task<RestResponse<Payment>> GetActivePayment(IMDTWebClient client)
        {
            if (client == null)
            {
                throw new ArgumentNullException(nameof(client));
            }

            var request = MDTWebRequestMessage.ActivePayment(client.BaseAddress);
            var response = await client.GetAsync<Payment>(request);

            // The null check stops a null response from throwing here; the response is still
            // returned to the caller as is.
            if (response != null && !response.HasError)
            {
                OnPaymentChanged(response.Content);
            }
            return response;
        }

        public async Task<RestResponse<Payment>> GetPaymentStatus(IMDTWebClient client, int paymentId)
        {
            if (client == null)
            {
                throw new ArgumentNullException(nameof(client));
            }

            var request = MDTWebRequestMessage.PaymentStatus(client.BaseAddress, paymentId);
            var response = await client.GetAsync<Payment>(request);

            if (response != null && !response.HasError)
            {
                OnPaymentChanged(response.Content);
            }
            return response;
        }

        /// <summary>
        /// Because this is public, other code can raise PaymentChanged too; the sender is always
        /// this handler.
        /// </summary>
        public void OnPaymentChanged(Payment payment) => PaymentChanged?.Invoke(this, new PaymentChangedEventArgs(payment));
    }

    public class PaymentChangedEventArgs : EventArgs
    {
        public PaymentChangedEventArgs(Payment payment)
        {
            Payment = payment;
        }

        public Payment Payment { get; }
    }
}
