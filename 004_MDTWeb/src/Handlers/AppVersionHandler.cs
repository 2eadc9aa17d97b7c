/*
 * Fetches the version info the server reports through a shared singleton, which builds a request
 * from the client's base address and returns the typed REST response unchanged.
 */
using System;
using System.Net.Http;
using SolneTor.Rest;
using MDTWeb.Service;
using MDTWeb.Service.Requests;
using MDTWeb.Models;
using System.Threading.Tasks;

namespace MDTWeb.Handlers
{
    public class AppVersionHandler : IAppVersionHandler
    {
        public static AppVersionHandler Instance { get; } = new AppVersionHandler();

        public async Task<RestResponse<AppVersionInfo>> GetCurrentVersion(IMDTWebClient client)
        {
            if (client == null)
            {
                throw new ArgumentNullException(nameof(client));
            }

            var request = MDTWebRequestMessage.CurrentVersion(client.BaseAddress);
            // Errors are not checked here, so callers must inspect the response.
            return await client.GetAsync<AppVersionInfo>(request);
        }
    }
}
