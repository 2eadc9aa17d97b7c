/*
 * Formats app and platform details as a user-agent string.
 */
namespace MDTWeb.Models
{
    public class UserAgent
    {
        public string AppName { get; set; }
        public string AppVersion { get; set; }
        public string Platform { get; set; }
        public string OSVersion { get; set; }

        /// <summary>
        /// App "A", version "1.0", platform "P" and OS "9" give "A/1.0 (P 9)"; null parts print as
        /// empty.
        /// </summary>
        public override string ToString() => $"{AppName}/{AppVersion} ({Platform} {OSVersion})";
    }
}
