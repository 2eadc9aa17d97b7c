using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MDTWeb.Models;
using MDTWeb.Service;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using SolneTor.Models;
using Xunit;

namespace EllaRen.Tests.Server
{
    /// <summary>The backend stand-in on a free loopback port, started from its own data file.</summary>
    public sealed class ServerFixture : IAsyncLifetime
    {
        public static readonly string DataFile = Path.Combine(AppContext.BaseDirectory, "mdtweb-data.json");
        WebApplication app;
        public string Url { get; private set; }

        public async Task InitializeAsync() => (app, Url) = await Start(DataFile);

        public Task DisposeAsync() => app.DisposeAsync().AsTask();

        public static async Task<(WebApplication, string)> Start(string dataFile)
        {
            var app = await MDTWebServer.Program.StartAsync("http://127.0.0.1:0", dataFile);
            return (app, app.Urls.First());
        }

        /// <summary>The data file with the first driver's values changed, e.g. to end the payment at once.</summary>
        public static string DataWith(Action<JObject> change)
        {
            var data = JObject.Parse(File.ReadAllText(DataFile));
            change((JObject)data["Drivers"][0]);
            var path = Path.Combine(Path.GetTempPath(), $"mdtweb-{Guid.NewGuid():N}.json");
            File.WriteAllText(path, data.ToString());
            return path;
        }

        /// <summary>A client as the app builds it, from a stored token model; this one is not valid.</summary>
        public MDTWebClient Client(string device = null, string accessToken = "none", string refreshToken = "none", string url = null) =>
            new MDTWebClient(new Uri((url ?? Url) + "/MDTWeb/api/"), new Uri((url ?? Url) + "/MDTWeb/token"), device ?? Guid.NewGuid().ToString("N"), "13",
                new AccessTokenModel { AccessToken = accessToken, RefreshToken = refreshToken, TokenType = "bearer", ExpiresIn = 3600 })
            {
                UserAgent = new UserAgent { AppName = "EllaRen", AppVersion = "1.0.0", Platform = "Android", OSVersion = "14" }
            };

        /// <summary>Signs in with the password grant and, when asked, registers the device.</summary>
        public async Task<MDTWebClient> SignIn(string user, string password, bool register = true, string url = null)
        {
            var client = Client(url: url);
            var login = await client.NewAccessTokenRequest(client.TokenAddress, user, password);
            Assert.False(login.HasError, login.ErrorMessage);
            if (register) Assert.False((await client.RegisterDevice()).HasError);
            return client;
        }
    }
}
