// Stands in for the Xamarin.Forms Android platform's services (what Forms.Init sets up on the
// phone): Device.PlatformServices on the host's main thread, the animation ticker, the device
// info, and the system resources every Application asks DependencyService for.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsHost
{
    /// <summary>
    /// Supplies the Forms platform services on the host: main-thread calls and timers go to the
    /// host's MainThread queue, the ticker posts animation frames there without counting them as
    /// activity, and files live under the host's data folder.
    /// </summary>
    sealed class HostPlatformServices : IPlatformServices
    {
        readonly Host host;
        readonly HashSet<Timer> timers = new HashSet<Timer>();

        public HostPlatformServices(Host host) => this.host = host;

        public bool IsInvokeRequired => !host.MainThread.IsMainThread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light here, unlike the Android platform, which follows the phone's night mode
        /// setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => host.MainThread.Post(action);

        public Ticker CreateTicker() => new HostTicker(host.MainThread);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                var sb = new StringBuilder();
                foreach (var b in md5.ComputeHash(Encoding.UTF8.GetBytes(input))) sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }

        /// <summary>Android's text sizes in scaled pixels.</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        /// <summary>
        /// The cancellation token is ignored in this stub, unlike the Android platform, which
        /// passes it to the HTTP request.
        /// </summary>
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
            new HttpClient().GetStreamAsync(uri);

        public IIsolatedStorageFile GetUserStoreForApplication() => new HostIsolatedStorage(host.DataDirectory);

        /// <summary>
        /// Only writes a line, where the Android platform starts an activity to open the URI.
        /// </summary>
        public void OpenUriAction(Uri uri) => host.WriteLine($"open {uri}");

        /// <summary>The callback runs on the main thread each interval until it returns false.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => host.MainThread.Post(() =>
            {
                bool again = false;
                try { again = callback(); }
                finally
                {
                    if (again) timer.Change(interval, Timeout.InfiniteTimeSpan);
                    else lock (timers) { timers.Remove(timer); timer.Dispose(); }
                }
            }));
            lock (timers) timers.Add(timer);
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication() => host.Quit();

        /// <summary>No native views measure here; every view asks for a text line's size.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(Math.Min(widthConstraint, 100), Math.Min(heightConstraint, 20)));
    }

    /// <summary>Animation frames at 60 per second on the main thread while animations run.</summary>
    sealed class HostTicker : Ticker
    {
        readonly MainThread mainThread;
        Timer timer;

        public HostTicker(MainThread mainThread) => this.mainThread = mainThread;

        protected override void EnableTimer() =>
            timer = new Timer(_ => mainThread.Post(() => SendSignals(), activity: false), null, 16, 16);

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    /// <summary>A 1080x1920 phone screen at 2.625 pixels per unit.</summary>
    sealed class HostDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// A fixed screen size and density, unlike Android, which reads them from the display's
        /// metrics.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(1080 / ScalingFactor, 1920 / ScalingFactor);

        public override double ScalingFactor => 2.625;
    }

    /// <summary>The platform's own resources: the Device.Styles keys as label styles.</summary>
    sealed class HostSystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var resources = new ResourceDictionary();
            void AddStyle(string key, double fontSize) =>
                resources[key] = new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = fontSize } } };
            AddStyle(Device.Styles.TitleStyleKey, 24);
            AddStyle(Device.Styles.SubtitleStyleKey, 16);
            AddStyle(Device.Styles.BodyStyleKey, 16);
            AddStyle(Device.Styles.CaptionStyleKey, 12);
            AddStyle(Device.Styles.ListItemTextStyleKey, 16);
            AddStyle(Device.Styles.ListItemDetailTextStyleKey, 14);
            return resources;
        }
    }

    /// <summary>The app's isolated storage, a folder under the data folder.</summary>
    sealed class HostIsolatedStorage : IIsolatedStorageFile
    {
        readonly string root;

        public HostIsolatedStorage(string dataDirectory)
        {
            root = Path.Combine(dataDirectory, "IsolatedStorage");
            Directory.CreateDirectory(root);
        }

        string Full(string path) => Path.Combine(root, path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) =>
            Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) =>
            Task.FromResult<Stream>(File.Open(Full(path), mode, access));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
            Task.FromResult<Stream>(File.Open(Full(path), mode, access, share));
    }
}
