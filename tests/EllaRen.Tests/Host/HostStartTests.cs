using EllaRen.Tests.Jobs;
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
            AppSession.Start();

            Assert.IsType<LoginView>(AppSession.Host.VisiblePage);
            var screen = AppSession.Run("show");
            Assert.Contains("userNameEntry", screen);
            Assert.Contains("passwordEntry", screen);
            Assert.Contains("button loginButton", screen);
        }
    }
}
