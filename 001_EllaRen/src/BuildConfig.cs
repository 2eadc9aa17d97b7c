namespace EllaRen
{
    public static class BuildConfig
    {
        /// <summary>
        /// The MDTWEB_BASE_URL environment setting when it is set (e.g. "http://127.0.0.1:5080"),
        /// else the fixed backend address.
        /// </summary>
        public static string GetBaseUrl()
        {
            var baseUrl = System.Environment.GetEnvironmentVariable("MDTWEB_BASE_URL");
            return string.IsNullOrEmpty(baseUrl) ? "https://backend.example" : baseUrl.TrimEnd('/');
        }

        public static readonly string ApiVersion = "13";

        public static readonly int SplashDelay = 750;
        public static readonly int CountDownLength = 120;

        public static readonly long TicksPerMilliSecond = 10000;
    }
}
