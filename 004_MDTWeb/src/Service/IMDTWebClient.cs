using System;
using System.Threading.Tasks;
using SolneTor.Rest;
using SolneTor.Rest.OAuth;
using MDTWeb.Models;

namespace MDTWeb.Service
{
    /// <summary>
    /// Communicates with the remote MDTWeb service and stores cookies.
    /// </summary>
    public interface IMDTWebClient : IRestClient, IOAuthClient
    {
        /// <summary>
        /// Root address the relative request paths of this client are resolved against.
        /// </summary>
        Uri BaseAddress { get; set; }
        /// <summary>
        /// Token identifying this device to the service, kept for registering and unregistering it.
        /// </summary>
        string DeviceToken { get; set; }

        /// <summary>
        /// Gets a string that can be sent in the "User-Agent" header when making requests
        /// </summary>
        UserAgent UserAgent { get; set; }

        /// <summary>
        /// Date as reported by the service, read only.
        /// </summary>
        DateTime ServerDate { get; }

        /// <summary>
        /// Registers this device as remotely controlled device.
        /// </summary>
        Task<RestResponse<string>> RegisterDevice();

        /// <summary>
        /// Unregisters this device as remotely controlled device.
        /// </summary>
        Task<RestResponse<string>> UnregisterDevice(string oldDeviceToken);
    }
}
