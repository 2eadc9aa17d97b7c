// Stands in for Xamarin.Essentials' VersionTracking: whether this is the first launch ever, kept
// as a marker file in the app data folder (FileSystem.AppDataDirectory).
using System.IO;

namespace Xamarin.Essentials
{
    public static class VersionTracking
    {
        private const string MarkerFileName = "versiontracking";
        private static readonly object trackLock = new object();
        private static bool? isFirstLaunchEver;

        /// <summary>
        /// True during the first run of the app with this data folder; the first read records the
        /// launch, so later runs read false.
        /// </summary>
        public static bool IsFirstLaunchEver
        {
            get
            {
                lock (trackLock)
                {
                    if (isFirstLaunchEver == null)
                    {
                        var marker = Path.Combine(FileSystem.AppDataDirectory, MarkerFileName);
                        isFirstLaunchEver = !File.Exists(marker);
                        if (isFirstLaunchEver.Value)
                        {
                            Directory.CreateDirectory(FileSystem.AppDataDirectory);
                            File.WriteAllText(marker, AppInfo.VersionString + " (" + AppInfo.BuildString + ")");
                        }
                    }
                    return isFirstLaunchEver.Value;
                }
            }
        }
    }
}
