using System.Collections.Generic;
using EllaRen.Mocking.Providers.Enums;
using MDTWeb.Models;
using MDTWeb.Models.Chat;

namespace EllaRen.Mocking.Providers
{
    /// <summary>
    /// A driver the mocked backend serves. Null Trips or Chat make their calls fail with
    /// device_not_found.
    /// </summary>
    public class TestUser
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public LoginActionResult LoginActionResult { get; set; }
        public bool HasValidAccessToken => LoginActionResult != LoginActionResult.Failed;
        public UserAccount AccountInfo { get; set; }
        public List<Trip> Trips { get; set; }
        public List<ChatMessage> Chat { get; set; }
    }
}
