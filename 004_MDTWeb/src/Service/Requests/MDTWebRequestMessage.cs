/*
 * Builds the request messages for the driver API. Each static factory appends a controller prefix
 * and an action to the base address, and factories that carry data serialize it to JSON string
 * content through JsonContent. None of the factories sets Method, so it stays HttpRequestMessage's
 * default GET unless changed elsewhere. Equality and hashing go by the request URI, so two
 * messages to the same address with different bodies are equal.
 */
using System;
using System.Net.Http;
using SolneTor.Parsing.Json;
using MDTWeb.Models;
using MDTWeb.Models.Chat;

namespace MDTWeb.Service.Requests
{
    public class MDTWebRequestMessage : HttpRequestMessage
    {
        /// <summary>
        /// Day, month, four-digit year, a literal T and 24-hour time, always formatted with the
        /// invariant culture in GetNewChatMessages.
        /// </summary>
        private const string DateFormat = "dd-MM-yyyyTHH:mm:ss";

        /// <summary>
        /// Each prefix ends in a slash, so the action name can be appended directly.
        /// </summary>
        private const string TripController = "trip/";
        private const string UserController = "user/";
        private const string ChatController = "chat/";
        private const string VersionInfoController = "versioninfo/";
        private const string ShiftController = "shift/";
        private const string PaymentController = "payment/";

        /// <summary>
        /// Relies on RequestUri being set, which every factory here does.
        /// </summary>
        public override string ToString() => RequestUri.ToString();
        /// <summary>
        /// Compares URI text with obj.ToString(), so it is also true for any object whose ToString
        /// is that URI, such as a plain string.
        /// </summary>
        public override bool Equals(object obj) => ToString() == obj?.ToString();
        /// <summary>
        /// The constant folds to 391 and is added to the URI's hash.
        /// </summary>
        public override int GetHashCode() => unchecked(17 * 23) + RequestUri.GetHashCode();

        /// <summary>
        /// Base address and path are joined by string concatenation, so the base must end with a
        /// slash.
        /// </summary>
        public static MDTWebRequestMessage ActiveTrips(Uri baseAddress)
        {
            return new MDTWebRequestMessage
            {
                RequestUri = new Uri($"{baseAddress}{TripController}active")
            };
        }

        /// <summary>
        /// Body is a JSON array of order numbers, such as [101,102].
        /// </summary>
        public static MDTWebRequestMessage AcceptTrips(Uri baseAddress, int[] orderNumbers)
        {
            return new MDTWebRequestMessage
            {
                RequestUri = new Uri($"{baseAddress}{TripController}accept"),
                Content = new JsonContent<int[]>(orderNumbers).ToStringContent()
            };
        }

        /// <summary>
        /// Maps to the server's reject action under the trip controller.
        /// </summary>
        public static MDTWebRequestMessage RefuseTrips(Uri baseAddress, int[] orderNumbers)
        {
            return new MDTWebRequestMessage
            {
                RequestUri = new Uri($"{baseAddress}{TripController}reject"),
                Content = new JsonContent<int[]>(orderNumbers).ToStringContent()
            };
        }

        /// <summary>
        /// The whole model is serialized as the JSON body.
        /// </summary>
        public static MDTWebRequestMessage ReportNoShow(Uri baseAddress, ReportNoShowModel reportNoShowModel)
        {
            return new MDTWebRequestMessage
            {
                RequestUri = new Uri($"{baseAddress}{TripController}NoShow"),
                Content = new JsonContent<ReportNoShowModel>(reportNoShowModel).ToStringContent()
            };
        }

        /// <summary>
        /// The order number goes into the path: 42 yields trip/start/42.
        /// </summary>
        public static MDTWebRequestMessage StartTrip(Uri baseAddress, int orderNumber)
        {
            return new MDTWebRequestMessage
            {
                RequestUri = new Uri($"{baseAddress}{TripController}start/{orderNumber}")
            };
        }

        /// <summary>
        /// Wraps paymentType in an anonymous object, so the body is a JSON object with a
        /// paymentType property rather than a bare number.
        /// </summary>
        public static MDTWebRequestMessage StopTrip(Uri baseAddress, int orderNumber, int? paymentType)
        {
            return new MDTWebRequestMessage
            {
                RequestUri = new Uri($"{baseAddress}{TripController}stop/{orderNumber}"),
                Content = new JsonContent<object>(new { paymentType }).ToStringContent()
            };
        }

        /// <summary>
        /// The old and new password are sent as the JSON body.
        /// </summary>
        public static MDTWebRequestMessage ChangePassword(Uri baseAddress, ChangePasswordModel changePasswordModel)
        {
            return new MDTWebRequestMessage
            {
                RequestUri = new Uri($"{baseAddress}{UserController}ChangePassword"),
                Content = new JsonContent<ChangePasswordModel>(changePasswordModel).ToStringContent()
            };
        }

        public static MDTWebRequestMessage GetUserAccount(Uri baseAddress)
        {
            return new MDTWebRequestMessage
            {
                RequestUri = new Uri($"{baseAddress}{UserController}GetUserAccount")
            };
        }

        /// <summary>
        /// The email is serialized as a JSON string value, not as an object.
        /// </summary>
        public static MDTWebRequestMessage ForgotPassword(Uri baseAddress, string email)
        {
            return new MDTWebRequestMessage
            {
                RequestUri = new Uri($"{baseAddress}{UserController}ForgotPassword"),
                Content = new JsonContent<string>(email).ToStringContent()
            };
        }

        /// <summary>
        /// A null lastUpdated requests chat/messages with no query string. Otherwise the
        /// LastUpdated query value uses DateFormat.
        /// </summary>
        public static MDTWebRequestMessage GetNewChatMessages(Uri baseAddress, DateTime? lastUpdated)
        {
            return new MDTWebRequestMessage()
            {
                RequestUri = lastUpdated != null ? new Uri($"{baseAddress}{ChatController}messages?LastUpdated={lastUpdated.Value.ToString(DateFormat, System.Globalization.CultureInfo.InvariantCulture)}") : new Uri($"{baseAddress}{ChatController}messages")
            };
        }

        public static MDTWebRequestMessage SendChatMessage(Uri baseAddress, ChatMessageModel message)
        {
            return new MDTWebRequestMessage
            {
                RequestUri = new Uri($"{baseAddress}{ChatController}send"),
                Content = new JsonContent<ChatMessageModel>(message).ToStringContent()
            };
        }

        /// <summary>
        /// The ids of read messages are sent as a JSON array.
        /// </summary>
        public static MDTWebRequestMessage ConfirmRead(Uri baseAddress, int[] messageIds)
        {
            return new MDTWebRequestMessage()
            {
                RequestUri = new Uri($"{baseAddress}{ChatController}confirmread"),
                Content = new JsonContent<int[]>(messageIds).ToStringContent()
            };
        }

        /// <summary>
        /// Carries no body; the message id in the path is the whole request.
        /// </summary>
        public static MDTWebRequestMessage RespondToDriverMessage(Uri baseAddress, int messageId)
        {
            return new MDTWebRequestMessage
            {
                RequestUri = new Uri($"{baseAddress}{ChatController}respond/{messageId}")
            };
        }

        /// <summary>
        /// The answer values are serialized as a JSON array and the message id goes into the path.
        /// </summary>
        public static MDTWebRequestMessage RespondToCheckListMessage(Uri baseAddress, int messageId, System.Collections.Generic.IEnumerable<DriverCheckListAnswerValue> answerValues)
        {
            return new MDTWebRequestMessage()
            {
                RequestUri = new Uri($"{baseAddress}{ChatController}respondchecklist/{messageId}"),
                Content = new JsonContent<System.Collections.Generic.IEnumerable<DriverCheckListAnswerValue>>(answerValues).ToStringContent()
            };
        }

        public static MDTWebRequestMessage CurrentVersion(Uri baseAddress)
        {
            return new MDTWebRequestMessage
            {
                RequestUri = new Uri($"{baseAddress}{VersionInfoController}current")
            };
        }

        /// <summary>
        /// The unit code goes into the path, such as shift/connect/7.
        /// </summary>
        public static MDTWebRequestMessage ConnectShift(Uri baseAddress, int unitCode)
        {
            return new MDTWebRequestMessage
            {
                RequestUri = new Uri($"{baseAddress}{ShiftController}connect/{unitCode}")
            };
        }

        public static MDTWebRequestMessage ReconnectShift(Uri baseAddress)
        {
            return new MDTWebRequestMessage
            {
                RequestUri = new Uri($"{baseAddress}{ShiftController}reconnect")
            };
        }

        /// <summary>
        /// The query flag is fixed to false; no factory lets callers change it.
        /// </summary>
        public static MDTWebRequestMessage CurrentShift(Uri baseAddress)
        {
            return new MDTWebRequestMessage
            {
                RequestUri = new Uri($"{baseAddress}{ShiftController}current?shiftShouldBeCreatedByApi=false")
            };
        }

        /// <summary>
        /// Sends the AliveModel position and optional speed as the body.
        /// </summary>
        public static MDTWebRequestMessage SendAlive(Uri baseAddress, AliveModel model)
        {
            return new MDTWebRequestMessage
            {
                RequestUri = new Uri($"{baseAddress}{ShiftController}alive"),
                Content = new JsonContent<AliveModel>(model).ToStringContent()
            };
        }

        /// <summary>
        /// The body is a JSON object with a force property, false unless the caller passes true.
        /// </summary>
        public static MDTWebRequestMessage Disconnect(Uri baseAddress, bool force = false)
        {
            return new MDTWebRequestMessage
            {
                RequestUri = new Uri($"{baseAddress}{ShiftController}disconnect"),
                Content = new JsonContent<object>(new { force }).ToStringContent()
            };
        }

        /// <summary>
        /// StartShift and StopShift differ only in the action name; both send a LatLngModel body.
        /// </summary>
        public static MDTWebRequestMessage StartShift(Uri baseAddress, LatLngModel model)
        {
            return new MDTWebRequestMessage
            {
                RequestUri = new Uri($"{baseAddress}{ShiftController}start"),
                Content = new JsonContent<LatLngModel>(model).ToStringContent()
            };
        }

        public static MDTWebRequestMessage StopShift(Uri baseAddress, LatLngModel model)
        {
            return new MDTWebRequestMessage
            {
                RequestUri = new Uri($"{baseAddress}{ShiftController}stop"),
                Content = new JsonContent<LatLngModel>(model).ToStringContent()
            };
        }

        /// <summary>
        /// A bare GET-style request for the payment controller's active action.
        /// </summary>
        public static MDTWebRequestMessage ActivePayment(Uri baseAddress)
        {
            return new MDTWebRequestMessage
            {
                RequestUri = new Uri($"{baseAddress}{PaymentController}active")
            };
        }

        /// <summary>
        /// The payment id goes into the path: 15 yields payment/status/15.
        /// </summary>
        public static MDTWebRequestMessage PaymentStatus(Uri baseAddress, int paymentId)
        {
            return new MDTWebRequestMessage
            {
                RequestUri = new Uri($"{baseAddress}{PaymentController}status/{paymentId}")
            };
        }
    }
}
