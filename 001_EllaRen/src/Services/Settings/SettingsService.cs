/*
 * Keeps the app's settings across launches. Plain values go to the preferences store through keyed
 * properties, while the access token model and the last used user name go to secure storage. A
 * nullable setting is represented by whether its key exists, and a date that was never set reads
 * as DateTime.MinValue. The access token model is written as JSON and read back through the same
 * parser.
 */
using System;
using System.Threading.Tasks;
using EllaRen.Common.InternalStorage;
using EllaRen.Services.Maps;
using SolneTor.Models;
using SolneTor.Parsing.Json;

namespace EllaRen.Services.Settings
{
    /// <summary>
    /// Plain settings are kept in the preferences; the access token and the last used user name in
    /// secure storage.
    /// </summary>
    public class SettingsService : ISettingsService
    {
        /// <summary>
        /// These are the keys in the preferences and secure storage; renaming one leaves any value
        /// already stored under the old name unreachable.
        /// </summary>
        private const string DeviceTokenKey = "DeviceToken";
        private const string PreferredNavigationSoftwareKey = "PreferredNavigationSoftware";
        private const string LastTimeChatMessagesReceivedKey = "LastTimeChatMessagesReceived";
        private const string LastTimeChatMessagesReadKey = "LastTimeChatMessagesRead";
        private const string ActivePaymentIdKey = "ActivePaymentId";
        private const string LastUsedUserNameKey = "LastUsedUserName";
        private const string AccessTokenModelKey = "AccessTokenModel";

        private readonly IPreferences preferences = new EssentialsPreferences();
        private readonly ISecureStorage secureStorage = new EssentialsSecureStorage();
        private readonly DefaultJsonParser jsonParser = new DefaultJsonParser();

        public string DeviceToken
        {
            get => preferences.Get(DeviceTokenKey, (string)null);
            set => preferences.Set(DeviceTokenKey, value);
        }

        public NavigationSoftware? PreferredNavigationSoftware
        {
            // The enum is stored as its int value; ContainsKey tells "never chosen" (null) apart
            // from a stored 0, which the fallback of Get alone could not do.
            get => preferences.ContainsKey(PreferredNavigationSoftwareKey) ? (NavigationSoftware)preferences.Get(PreferredNavigationSoftwareKey, 0) : (NavigationSoftware?)null;
            set
            {
                if (value.HasValue) preferences.Set(PreferredNavigationSoftwareKey, (int)value.Value);
                else preferences.Remove(PreferredNavigationSoftwareKey);
            }
        }

        public DateTime LastTimeChatMessagesReceived
        {
            // DateTime.MinValue means never set; the chat store reads that as no messages taken in
            // since sign-in, so its next fetch asks for all of them.
            get => preferences.Get(LastTimeChatMessagesReceivedKey, DateTime.MinValue);
            set => preferences.Set(LastTimeChatMessagesReceivedKey, value);
        }

        public DateTime LastTimeChatMessagesRead
        {
            get => preferences.Get(LastTimeChatMessagesReadKey, DateTime.MinValue);
            set => preferences.Set(LastTimeChatMessagesReadKey, value);
        }

        public int? ActivePaymentId
        {
            get => preferences.ContainsKey(ActivePaymentIdKey) ? preferences.Get(ActivePaymentIdKey, 0) : (int?)null;
            // Setting null removes the key, so the getter returns null again rather than 0.
            set
            {
                if (value.HasValue) preferences.Set(ActivePaymentIdKey, value.Value);
                else preferences.Remove(ActivePaymentIdKey);
            }
        }

        public void ClearAccessToken()
        {
            // Only the token is removed; the last used user name stays in secure storage.
            secureStorage.Remove(AccessTokenModelKey);
        }

        public Task<string> GetLastUsedUserNameAsync()
        {
            return secureStorage.GetAsync(LastUsedUserNameKey);
        }

        public Task SetLastUsedUserNameAsync(string userName)
        {
            return secureStorage.SetAsync(LastUsedUserNameKey, userName);
        }

        /// <summary>
        /// Waits for the asynchronous secure storage read.
        /// </summary>
        public AccessTokenModel GetAccessTokenModel()
        {
            // Blocks the calling thread until the secure storage read finishes.
            var json = secureStorage.GetAsync(AccessTokenModelKey).GetAwaiter().GetResult();
            // When nothing is stored, this returns a new empty AccessTokenModel rather than null,
            // so callers can read its properties straight away.
            return string.IsNullOrEmpty(json) ? new AccessTokenModel() : jsonParser.FromString<AccessTokenModel>(json);
        }

        public Task SetAccessTokenModelAsync(AccessTokenModel model)
        {
            return secureStorage.SetAsync(AccessTokenModelKey, jsonParser.ToString(model));
        }

        /// <summary>
        /// Removes the key from both the preferences and secure storage.
        /// </summary>
        public void Remove(string key)
        {
            preferences.Remove(key);
            secureStorage.Remove(key);
        }
    }
}
