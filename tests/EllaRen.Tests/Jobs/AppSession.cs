using System;
using System.IO;
using System.Linq;
using EllaRen.Tests.Storage;
using FormsHost;
using Microsoft.AspNetCore.Builder;

namespace EllaRen.Tests.Jobs
{
    /// <summary>
    /// The app in the phone stand-in against the backend stand-in, joined as the README's start
    /// joins them. App's client is built once for the process on MDTWEB_BASE_URL, so the run has
    /// one server address and one host; tests using it are in the data folder's collection.
    /// </summary>
    public static class AppSession
    {
        static WebApplication server;

        public static string Url { get; }

        public static Host Host { get; }

        public static string DeviceToken => "test-device";

        static AppSession()
        {
            server = MDTWebServer.Program.StartAsync("http://127.0.0.1:0", Server.ServerFixture.DataFile).GetAwaiter().GetResult();
            Url = server.Urls.First();
            Environment.SetEnvironmentVariable("MDTWEB_BASE_URL", Url);
            Host = new Host(TextWriter.Null);
            Host.Start();
        }

        /// <summary>The backend again as its data file has it, on the same address.</summary>
        public static void ResetServer(string dataFile = null)
        {
            server.DisposeAsync().AsTask().GetAwaiter().GetResult();
            server = MDTWebServer.Program.StartAsync(Url, dataFile ?? Server.ServerFixture.DataFile).GetAwaiter().GetResult();
        }

        /// <summary>Starts App as example/Program.cs does, on a new data folder unless told to keep it.</summary>
        public static App Start(string open = null, bool newFolder = true)
        {
            if (newFolder) DataFolder.UseNew();
            var app = Host.MainThread.Invoke(() =>
            {
                // A new launch, as a new process on the phone: first launch read again from the
                // data folder, no account loaded yet.
                typeof(Xamarin.Essentials.VersionTracking).GetField("isFirstLaunchEver", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
                App.UserAccount = null;
                App.UpdateDeviceToken(DeviceToken);
                var started = open == null ? new App() : new App(open);
                started.SendStart();
                return started;
            });
            Host.WaitForIdle();
            return app;
        }

        /// <summary>Runs the command until what it shows passes, or fails after the given seconds.</summary>
        public static string WaitFor(Func<string, bool> until, string command = "show", int seconds = 15, Func<string, string> run = null)
        {
            var shown = "";
            for (var end = DateTime.UtcNow.AddSeconds(seconds); DateTime.UtcNow < end; System.Threading.Thread.Sleep(200))
                if (until(shown = (run ?? Run)(command))) return shown;
            throw new Xunit.Sdk.XunitException("never shown; last:\n" + shown);
        }

        /// <summary>Runs one input command and returns what the phone showed.</summary>
        public static string Run(string line) => Host.RunAndCapture(line);

        public static string SignIn(string user = "ella", string password = "Welkom01!")
        {
            Run($"enter userNameEntry {user}");
            Run($"enter passwordEntry {password}");
            return Run("tap loginButton");
        }
    }
}
