namespace EllaRen
{
    public static class BuildConfig
    {
        /// <summary>
        /// Every call returns the same fixed address; nothing here switches it per environment.
        /// </summary>
        public static string GetBaseUrl()
        {
            return "https://backend.example";
        }

        public static readonly string ApiVersion = "13";

        public static readonly int SplashDelay = 750;
        public static readonly int CountDownLength = 120;

        public static readonly long TicksPerMilliSecond = 10000000000;
    }
}
