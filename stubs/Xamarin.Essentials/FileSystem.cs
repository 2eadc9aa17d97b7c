// Stands in for Xamarin.Essentials' FileSystem: the app's private data folder, which on a phone
// holds preferences, secure storage and the SQLite database. Here it is ELLAREN_DATA_DIR when set,
// else an EllaRen folder under the user's local application data; it is created on first use.
using System;
using System.IO;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        public static string AppDataDirectory
        {
            get
            {
                var directory = Environment.GetEnvironmentVariable("ELLAREN_DATA_DIR");
                if (string.IsNullOrEmpty(directory))
                {
                    directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "EllaRen");
                }
                Directory.CreateDirectory(directory);
                return directory;
            }
        }
    }
}
