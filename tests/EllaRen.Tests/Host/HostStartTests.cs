using System.IO;
using EllaRen.Tests.Storage;
using EllaRen.Views;
using Xunit;

namespace EllaRen.Tests.Hosting
{
    /// <summary>
    /// The app started in the phone stand-in, as example/Program.cs starts it, on a fresh data
    /// folder (so in the data folder's collection).
    /// </summary>
    [Collection(DataFolder.Name)]
    public class HostStartTests
    {
        [Fact]
        public void StartWithoutStoredTokenShowsLogin()
        {
            DataFolder.UseNew();
            var host = new FormsHost.Host(TextWriter.Null);
            host.Start();

            host.MainThread.Invoke(() => new App().SendStart());
            host.WaitForIdle();

            Assert.IsType<LoginView>(host.VisiblePage);
            var screen = host.RunAndCapture("show");
            Assert.Contains("userNameEntry", screen);
            Assert.Contains("passwordEntry", screen);
            Assert.Contains("button loginButton", screen);
        }
    }
}
