// Stands in for the MDTWeb backend's state: drivers and their accounts, tokens, devices, trips,
// shift, chat and payment, loaded from the JSON data file and changed by the calls in Program.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MDTWeb.Enums;
using MDTWeb.Models;
using MDTWeb.Models.Chat;
using MDTWeb.Service;
using Newtonsoft.Json;

namespace MDTWebServer
{
    /// <summary>An error reply: the status and one of ApiErrorCodes' values as its message.</summary>
    public class ApiError(int status, string code = ApiErrorCodes.ErrorUnknown) : Exception(code)
    {
        public int Status { get; } = status;
    }

    public class Driver
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public UserAccount Account { get; set; }
        public Shift Shift { get; set; }
        public List<Trip> Trips { get; set; } = new();
        public List<ChatMessage> Chat { get; set; } = new();
        public Payment Payment { get; set; }
        /// <summary>The payment ends by itself this many seconds after the server starts.</summary>
        public int PaymentEndsAfterSeconds { get; set; }
        public bool PaymentCanceled { get; set; }
        [JsonIgnore] public bool PaymentEndReported;
        [JsonIgnore] public AliveModel LastAlive;
        [JsonIgnore] public List<ReportNoShowModel> NoShows = new();
    }

    public class Backend
    {
        /// <summary>The data file's times are moved so that this instant becomes the server's start.</summary>
        public DateTime Reference { get; set; }
        public int TokenLifetimeSeconds { get; set; } = 3600;
        /// <summary>How long a pending trip can be accepted after it was sent.</summary>
        public int PendingSeconds { get; set; } = 120;
        public AppVersionInfo AppVersion { get; set; }
        public List<Unit> Units { get; set; } = new();
        public List<Driver> Drivers { get; set; } = new();

        [JsonIgnore] public DateTime Started;
        [JsonIgnore] public readonly Dictionary<string, (Driver Driver, DateTime Expires)> AccessTokens = new();
        [JsonIgnore] public readonly Dictionary<string, Driver> RefreshTokens = new();
        [JsonIgnore] public readonly Dictionary<string, Driver> Devices = new();
        [JsonIgnore] public readonly List<string> PasswordMails = new();

        public static Backend Load(string path)
        {
            var backend = JsonConvert.DeserializeObject<Backend>(File.ReadAllText(path));
            var now = backend.Started = DateTime.UtcNow;
            var shift = now - backend.Reference.ToUniversalTime();
            DateTime Move(DateTime t) => t == default ? t : t.ToUniversalTime() + shift;
            foreach (var d in backend.Drivers)
            {
                foreach (var t in d.Trips)
                {
                    t.PickUpTime = t.PickUpTime.HasValue ? Move(t.PickUpTime.Value) : null;
                    t.LastUpdated = now;
                    t.LastSendTime = t.TripStatus == TripStatus.Pending && t.LastSendTime == default ? now : Move(t.LastSendTime);
                }
                foreach (var m in d.Chat)
                {
                    m.LastUpdated = Move(m.LastUpdated);
                    m.LastSendTime = Move(m.LastSendTime);
                    m.TimeReceived = Move(m.TimeReceived);
                    m.ReadTime = m.ReadTime.HasValue ? Move(m.ReadTime.Value) : null;
                }
                if (d.Shift != null) d.Shift.LastUpdated = Move(d.Shift.LastUpdated);
                if (d.Payment != null)
                {
                    d.Payment.BeginTime = now;
                    d.Payment.EndTime = null;
                    d.Payment.Canceled = null;
                }
            }
            return backend;
        }

        public (string Access, string Refresh) IssueToken(Driver driver, string refresh = null)
        {
            var access = Guid.NewGuid().ToString("N");
            AccessTokens[access] = (driver, DateTime.UtcNow.AddSeconds(TokenLifetimeSeconds));
            refresh ??= Guid.NewGuid().ToString("N");
            RefreshTokens[refresh] = driver;
            return (access, refresh);
        }

        public Driver FindByToken(string access) =>
            access != null && AccessTokens.TryGetValue(access, out var t) && t.Expires > DateTime.UtcNow ? t.Driver : null;

        public static int NextId(IEnumerable<int> ids) => ids.DefaultIfEmpty(0).Max() + 1;

        public Trip Trip(Driver d, int orderNumber) =>
            d.Trips.FirstOrDefault(t => t.OrderNumber == orderNumber) ?? throw new ApiError(404, ApiErrorCodes.TripNotFound);

        public bool IsOpenPending(Trip t) =>
            t.TripStatus == TripStatus.Pending && DateTime.UtcNow < t.LastSendTime.AddSeconds(PendingSeconds);

        public ChatMessage Message(Driver d, int id, ChatMessageType type) =>
            d.Chat.FirstOrDefault(m => m.Id == id && m.ChatMessageType == type) ?? throw new ApiError(404);

        public int NextMessageId() => NextId(Drivers.SelectMany(d => d.Chat).Select(m => m.Id));

        public Shift Shift(Driver d) => d.Shift ?? throw new ApiError(404, ApiErrorCodes.ShiftNotFound);

        public static bool IsOn(Shift s) =>
            s.ShiftConnectionState is ShiftConnectionState.Connected or ShiftConnectionState.LoggedOn;

        public static void SetState(Shift s, ShiftConnectionState state)
        {
            s.ShiftConnectionState = state;
            s.ConnectionState = (int)state;
            s.LastUpdated = DateTime.UtcNow;
        }

        /// <summary>The driver's payment, ended (with its Canceled flag) once its time has come.</summary>
        public Payment Payment(Driver d)
        {
            var p = d.Payment;
            var end = Started.AddSeconds(d.PaymentEndsAfterSeconds);
            if (p != null && p.EndTime == null && DateTime.UtcNow >= end)
            {
                p.EndTime = end;
                p.Canceled = d.PaymentCanceled;
            }
            return p;
        }
    }
}
