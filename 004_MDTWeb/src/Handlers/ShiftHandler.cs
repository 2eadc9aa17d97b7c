/*
 * Singleton that turns each shift operation into one REST request: connect with a unit code,
 * reconnect, fetch the current shift, send an alive signal, disconnect (optionally forced), and
 * start or stop the shift at a position. Each method checks the client, builds the request with
 * MDTWebRequestMessage from the client's BaseAddress, and returns the client's task without
 * awaiting it, so the caller reads the RestResponse. The handler keeps no shift state of its own.
 * ShiftChanged is raised only when some caller invokes OnShiftChanged; none of the request methods
 * raise it.
 */
using SolneTor.Rest;
using MDTWeb.Models;
using MDTWeb.Service;
using MDTWeb.Service.Requests;
using System;
using System.Threading.Tasks;

namespace MDTWeb.Handlers
{
    /// <summary>
    /// Handler for shift
    /// </summary>
    public sealed class ShiftHandler : IShiftHandler
    {
        public static readonly string Entity = "shift";
        /// <summary>
        /// Composes to "api/shift/current" from Entity.
        /// </summary>
        public static readonly string CurrentShiftUri = $"api/{Entity}/current";

        /// <summary>
        /// Shift singleton instance
        /// </summary>
        public static ShiftHandler Instance { get; } = new ShiftHandler();

        /// <summary>
        /// Represents the ShiftChanged event.
        /// </summary>
        public event EventHandler<ShiftChangedEventArgs> ShiftChanged;

        #region Constructors

        /// <summary>
        /// Class constructor
        /// </summary>
        private ShiftHandler()
        {
        }

        #endregion Constructors

        #region Interface implementations

        public Task<RestResponse<Empty>> Connect(IMDTWebClient client, int unitCode)
        {
            // These methods are not async, so a null client throws at the call itself rather than
            // through the returned task.
            if (client == null) throw new ArgumentNullException(nameof(client));
            var requestMsg = MDTWebRequestMessage.ConnectShift(client.BaseAddress, unitCode);
            return client.PostAsync<Empty>(requestMsg);
        }

        public Task<RestResponse<Empty>> Reconnect(IMDTWebClient client)
        {
            if (client == null) throw new ArgumentNullException(nameof(client));
            var requestMsg = MDTWebRequestMessage.ReconnectShift(client.BaseAddress);
            return client.PostAsync<Empty>(requestMsg);
        }

        public Task<RestResponse<Shift>> GetCurrentShift(IMDTWebClient client)
        {
            if (client == null) throw new ArgumentNullException(nameof(client));
            var requestMsg = MDTWebRequestMessage.CurrentShift(client.BaseAddress);
            return client.GetAsync<Shift>(requestMsg);
        }

        public Task<RestResponse<Empty>> SendAlive(IMDTWebClient client, AliveModel aliveModel)
        {
            if (client == null) throw new ArgumentNullException(nameof(client));
            var requestMsg = MDTWebRequestMessage.SendAlive(client.BaseAddress, aliveModel);
            return client.PostAsync<Empty>(requestMsg);
        }

        public Task<RestResponse<Empty>> Disconnect(IMDTWebClient client, bool force = false)
        {
            if (client == null) throw new ArgumentNullException(nameof(client));
            // force defaults to false and is passed on unchanged to the request builder.
            var requestMsg = MDTWebRequestMessage.Disconnect(client.BaseAddress, force);
            return client.PostAsync<Empty>(requestMsg);
        }

        public Task<RestResponse<Empty>> Start(IMDTWebClient client, LatLngModel latLngModel)
        {
            if (client == null) throw new ArgumentNullException(nameof(client));
            var requestMsg = MDTWebRequestMessage.StartShift(client.BaseAddress, latLngModel);
            return client.PostAsync<Empty>(requestMsg);
        }

        public Task<RestResponse<Empty>> Stop(IMDTWebClient client, LatLngModel latLngModel)
        {
            if (client == null) throw new ArgumentNullException(nameof(client));
            var requestMsg = MDTWebRequestMessage.StopShift(client.BaseAddress, latLngModel);
            return client.PostAsync<Empty>(requestMsg);
        }

        /// <summary>
        /// Called when shift has changed. Raises the ShiftChanged event.
        /// </summary>
        /// <param name="shift">Updated shift data.</param>
        public void OnShiftChanged(Shift shift)
        {
            // The null-conditional call makes this a no-op when nothing is subscribed, and the
            // event is raised on the calling thread.
            ShiftChanged?.Invoke(this, new ShiftChangedEventArgs(shift));
        }
        #endregion
    }
}
