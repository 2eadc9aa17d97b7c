// Stands in for Xamarin.Essentials' AppInfo: the installed app's version name and build number,
// taken here from the version of the program that runs the app.
using System;
using System.Reflection;

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        private static Version AppVersion =>
            (Assembly.GetEntryAssembly() ?? typeof(AppInfo).Assembly).GetName().Version ?? new Version(1, 0, 0, 0);

        /// <summary>
        /// The version name, e.g. "1.2.0".
        /// </summary>
        public static string VersionString => AppVersion.ToString(3);

        /// <summary>
        /// The build number (Android's version code), the revision part of the version.
        /// </summary>
        public static string BuildString => Math.Max(AppVersion.Revision, 0).ToString();
    }
}
