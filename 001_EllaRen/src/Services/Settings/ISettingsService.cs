/*
 * Declares stored user settings. Properties cover the device token, preferred navigation app, chat
 * message received and read times, and active payment id. The last user name is read and written
 * asynchronously, while the access token model is read synchronously and written asynchronously.
 * It also clears the access token and removes entries by key.
 */
using SolneTor.Models;
using System;
using System.Threading.Tasks;
using EllaRen.Services.Maps;

namespace EllaRen.Services.Settings
{
    public interface ISettingsService
    {
        string DeviceToken { get; set; }

        NavigationSoftware? PreferredNavigationSoftware { get; set; }

        void ClearAccessToken();

        DateTime LastTimeChatMessagesReceived { get; set; }

        DateTime LastTimeChatMessagesRead { get; set; }

        int? ActivePaymentId { get; set; }

        Task<string> GetLastUsedUserNameAsync();

        Task SetLastUsedUserNameAsync(string userName);

        AccessTokenModel GetAccessTokenModel();

        Task SetAccessTokenModelAsync(AccessTokenModel model);

        void Remove(string key);
    }
}
