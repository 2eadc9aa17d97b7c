/*
 * Declares the running and latest app version, an async update check using an IMDTWebClient, and
 * opening the store page.
 */
using System.Threading.Tasks;
using MDTWeb.Models;
using MDTWeb.Service;

namespace EllaRen.Services.AppVersion
{
    public interface IAppVersionService
    {
        AppVersionInfo CurrentVersion { get; }

        AppVersionInfo LatestVersion { get; set; }

        Task<bool> ShouldUpdate(IMDTWebClient client);

        Task OpenAppStorePage();
    }
}
