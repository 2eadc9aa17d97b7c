/*
 * Decides whether the installed app is older than the version a server reports, and caches the
 * server answer. ShouldUpdate first asks ShouldCheckVersion whether the cache is empty or older
 * than the check interval. When a check is due, FetchLatestVersion resolves a handler and queries
 * it with the caller's client. Storing the result through LatestVersion also records the check
 * time. Subclasses supply OpenAppStorePage.
 */
using EllaRen.ViewModels;
using SolneTor.Rest;
using MDTWeb.Handlers;
using MDTWeb.Models;
using MDTWeb.Service;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace EllaRen.Services.AppVersion
{
    public abstract class AppVersionService : IAppVersionService
    {
        private AppVersionInfo latestVersion;
        /// <summary>
        /// 480 minutes is eight hours between server checks.
        /// </summary>
        private const int CheckIntervalInMinutes = 480;
        private DateTime lastCheckTimestamp;
        public abstract Task OpenAppStorePage();

        public AppVersionInfo CurrentVersion => new AppVersionInfo(AppInfo.VersionString, AppInfo.BuildString);

        public AppVersionInfo LatestVersion
        {
            get => latestVersion;
            set
            {
                // The time is recorded even when value is null; because ShouldCheckVersion treats
                // null as due, a failed fetch is retried on the next call.
                lastCheckTimestamp = DateTime.UtcNow;
                latestVersion = value;
            }
        }

        /// <summary>
        /// An error response yields null rather than an exception, so callers see a failed lookup
        /// as no known version.
        /// </summary>
        private async Task<AppVersionInfo> FetchLatestVersion(IMDTWebClient client)
        {
            var handler = ViewModelLocator.Resolve<IAppVersionHandler>();

            RestResponse<AppVersionInfo> response = await handler.GetCurrentVersion(client);
            if (!response.HasError)
            {
                return response.Content;
            }

            return null;
        }

        private bool ShouldCheckVersion()
        {
            if (LatestVersion == null)
            {
                return true;
            }

            var current = DateTime.UtcNow;
            // For example, a last check at 09:00 UTC and now 17:00 UTC gives exactly 480 minutes,
            // which meets the interval, so a check is due.
            var interval = current - lastCheckTimestamp;
            return interval >=
                   TimeSpan.FromMinutes(CheckIntervalInMinutes);
        }

        public async Task<bool> ShouldUpdate(IMDTWebClient client)
        {
            try
            {
                if (ShouldCheckVersion())
                {
                    LatestVersion = await FetchLatestVersion(client);

                    if (LatestVersion != null)
                    {
                        // A negative comparison means the installed version sorts below the latest
                        // one.
                        return CurrentVersion.CompareTo(LatestVersion) < 0;
                    }
                }
            }
            catch (Exception)
            {
            }

            // Also reached while the cache is still fresh, so a newer version is reported only on
            // the call that fetches it.
            return false;
        }
    }
}
