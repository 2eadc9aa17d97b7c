/*
 * Checks that settings written by one SettingsService are read back by a new one on the same data
 * folder, and that a cleared token leaves the stored model invalid.
 */
using System;
using System.Threading.Tasks;
using EllaRen.Services.Maps;
using EllaRen.Services.Settings;
using SolneTor.Models;
using Xunit;

namespace EllaRen.Tests.Storage
{
    [Collection(DataFolder.Name)]
    public class SettingsServiceTests
    {
        [Fact]
        public async Task SettingsAreKeptForANewSettingsServiceOnTheSameFolder()
        {
            DataFolder.UseNew();
            var read = new DateTime(2024, 5, 1, 12, 30, 0, DateTimeKind.Utc);
            var settings = new SettingsService
            {
                DeviceToken = "device",
                PreferredNavigationSoftware = NavigationSoftware.Waze,
                LastTimeChatMessagesRead = read,
                ActivePaymentId = 42
            };
            await settings.SetLastUsedUserNameAsync("driver");
            await settings.SetAccessTokenModelAsync(new AccessTokenModel { AccessToken = "access", RefreshToken = "refresh", TokenType = "bearer", ExpiresIn = 3600 });

            // No write or flush call comes in between, so the values must already be in the folder
            // once the setters and async setters return.
            var restarted = new SettingsService();

            Assert.Equal("device", restarted.DeviceToken);
            Assert.Equal(NavigationSoftware.Waze, restarted.PreferredNavigationSoftware);
            Assert.Equal(read, restarted.LastTimeChatMessagesRead);
            Assert.Equal(42, restarted.ActivePaymentId);
            Assert.Equal("driver", await restarted.GetLastUsedUserNameAsync());
            // The token model is checked through IsValid only, not field by field.
            Assert.True(restarted.GetAccessTokenModel().IsValid());
        }

        [Fact]
        public void WithoutAStoredTokenTheAccessTokenModelIsEmpty()
        {
            DataFolder.UseNew();
            var settings = new SettingsService();
            // Clearing on a folder that holds no token is expected not to throw and to leave the
            // model invalid.
            settings.ClearAccessToken();

            Assert.False(settings.GetAccessTokenModel().IsValid());
        }
    }
}
