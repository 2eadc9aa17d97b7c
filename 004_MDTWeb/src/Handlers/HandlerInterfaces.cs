using MDTWeb.Models;
using MDTWeb.Models.Chat;
using MDTWeb.Service;
using System;
using System.Threading.Tasks;
using SolneTor.Rest;
using System.Collections.Generic;

namespace MDTWeb.Handlers
{
    /// <summary>
    /// Delegate for the chat message added events.
    /// </summary>
    public delegate void ChatMessageAddedEvent(IEnumerable<ChatMessage> messages);

    /// <summary>
    /// Interface for rest handlers
    /// </summary>
    public interface IAppVersionHandler
    {
        /// <summary>
        /// The response must be checked for an error before its content is read.
        /// </summary>
        Task<RestResponse<AppVersionInfo>> GetCurrentVersion(IMDTWebClient client);
    }

    public interface IChatMessageHandler
    {
        /// <summary>
        /// An event for when the chatmanager has new messages to process.
        /// </summary>
        event ChatMessageAddedEvent ChatMessagesAdded;

        /// <summary>
        /// Request function to get the chat messages from the API.
        /// </summary>
        /// <returns>The response of the API request.</returns>
        Task<RestResponse<IEnumerable<ChatMessage>>> GetChatMessages(IMDTWebClient client, DateTime? lastUpdated);

        /// <summary>
        /// Request function to send a chat message to the API.
        /// </summary>
        /// <param name="message">The message of the chat message.</param>
        /// <returns>The response of the API request.</returns>
        Task<RestResponse<Empty>> SendChatMessage(IMDTWebClient client, string message);

        /// <summary>
        /// Request function confirm driver message.
        /// </summary>
        /// <param name="messageId">The message id of the chat message.</param>
        /// <returns>The response of the API request.</returns>
        Task<RestResponse<Empty>> RespondToDriverMessage(IMDTWebClient client, int messageId);

        /// <summary>
        /// Marks the given message ids as read in a single request.
        /// </summary>
        Task<RestResponse<Empty>> ConfirmRead(IMDTWebClient client, int[] messageIds);

        /// <summary>
        /// Sends the answers for the checklist with the given id.
        /// </summary>
        Task<RestResponse<Empty>> RespondToCheckListMessage(IMDTWebClient client, int id, IEnumerable<DriverCheckListAnswerValue> answerValues);
    }

    /// <summary>
    /// Interface for payment processing
    /// </summary>
    public interface IPaymentHandler
    {
        /// <summary>
        /// Raised when payment is changed.
        /// </summary>
        event EventHandler<PaymentChangedEventArgs> PaymentChanged;

        /// <summary>
        /// Get the active payment
        /// </summary>
        /// <returns></returns>
        Task<RestResponse<Payment>> GetActivePayment(IMDTWebClient client);

        /// <summary>
        /// Gets the current payment status
        /// </summary>
        /// <param name="paymentId"></param>
        /// <returns>Payment status</returns>
        Task<RestResponse<Payment>> GetPaymentStatus(IMDTWebClient client, int paymentId);

        /// <summary>
        /// Called when a payment has changed. Raises the PaymentChanged event.
        /// </summary>
        void OnPaymentChanged(Payment payment);
    }

    /// <summary>
    /// Interface for shift.
    /// </summary>
    public interface IShiftHandler
    {
        /// <summary>
        /// Every method throws ArgumentNullException on a null client and returns the pending post
        /// or get response.
        /// </summary>
        Task<RestResponse<Empty>> Connect(IMDTWebClient client, int unitCode);
        Task<RestResponse<Empty>> Reconnect(IMDTWebClient client);
        Task<RestResponse<Models.Shift>> GetCurrentShift(IMDTWebClient client);
        Task<RestResponse<Empty>> SendAlive(IMDTWebClient client, AliveModel aliveModel);
        Task<RestResponse<Empty>> Disconnect(IMDTWebClient client, bool force = false);
        Task<RestResponse<Empty>> Start(IMDTWebClient client, LatLngModel latLngModel);
        Task<RestResponse<Empty>> Stop(IMDTWebClient client, LatLngModel latLngModel);

        /// <summary>
        /// Represents the ShiftChanged event.
        /// </summary>
        event EventHandler<ShiftChangedEventArgs> ShiftChanged;

        /// <summary>
        /// Called when a shift has changed. Raises the ShiftChanged event.
        /// </summary>
        void OnShiftChanged(Shift shift);
    }

    /// <summary>
    /// Interface for trips.
    /// </summary>
    public interface ITripHandler
    {
        /// <summary>
        /// Represents the TripChanged event.
        /// </summary>
        event EventHandler<TripChangedEventArgs> TripChanged;

        /// <summary>
        /// Never returns the raw response; errors with a message come back through ErrorMessage on
        /// the returned args.
        /// </summary>
        Task<TripsChangedEventArgs> GetActiveTrips(IMDTWebClient client);

        /// <summary>
        /// Both update the local trip list only after the service answers.
        /// </summary>
        Task<RestResponse<Empty>> RefuseTrips(IMDTWebClient client, int[] orderNumbers);
        Task<RestResponse<Empty>> AcceptTrips(IMDTWebClient client, int[] orderNumbers);
        Task<RestResponse<Empty>> ReportNoShow(IMDTWebClient client, int orderNumber, int reasonId);
        Task<RestResponse<Empty>> Start(IMDTWebClient client, int orderNumber);
        Task<RestResponse<Empty>> Stop(IMDTWebClient client, int orderNumber, int? paymentType);

        /// <summary>
        /// The lookups below read the cached list and throw until a fetch has filled it.
        /// </summary>
        Trip FindTrip(int orderNumber);

        bool CanStartTrip(int tripId);

        IEnumerable<Trip> GetCurrentTrips();

        /// <summary>
        /// Public, so code outside the handler can also raise change events by passing old and new
        /// lists.
        /// </summary>
        void OnTripsChanged(IEnumerable<Trip> trips, IEnumerable<Trip> oldTrips);
    }
}
