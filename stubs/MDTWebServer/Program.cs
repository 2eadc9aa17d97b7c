// Stands in for the MDTWeb backend the app talks to: the OAuth token endpoint /MDTWeb/token and
// the REST routes under /MDTWeb/api/ that MDTWeb's MDTWebRequestMessage and MDTWebClient build,
// working on the in-memory state of Backend.cs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MDTWeb.Enums;
using MDTWeb.Models;
using MDTWeb.Models.Chat;
using MDTWeb.Service;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace MDTWebServer
{
    public class Program
    {
        /// <summary>
        /// Usage: <c>--urls http://127.0.0.1:5080 [--data file]</c>; the data file is also taken
        /// from MDTWEB_DATA, else mdtweb-data.json beside the program.
        /// </summary>
        public static void Main(string[] args)
        {
            var app = Build(args);
            if (!app.Urls.Any() && string.IsNullOrEmpty(app.Configuration["urls"])) app.Urls.Add("http://127.0.0.1:5080");
            app.Run();
        }

        /// <summary>Starts a server on the given address (port 0 picks a free one; see app.Urls).</summary>
        public static async Task<WebApplication> StartAsync(string url, string dataPath)
        {
            var app = Build(new[] { "--urls", url, "--data", dataPath });
            await app.StartAsync();
            return app;
        }

        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var app = builder.Build();
            var data = app.Configuration["data"] ?? app.Configuration["MDTWEB_DATA"] ?? Path.Combine(AppContext.BaseDirectory, "mdtweb-data.json");
            var b = Backend.Load(data);

            // Kestrel stamps Date itself; this keeps it on every reply whatever the server.
            app.Use((ctx, next) =>
            {
                ctx.Response.Headers.Date = DateTime.UtcNow.ToString("R");
                return next(ctx);
            });

            // Bearer token on every API route but ForgotPassword, which is asked before sign-in.
            app.Use(async (ctx, next) =>
            {
                var path = ctx.Request.Path;
                if (path.StartsWithSegments("/MDTWeb/api", StringComparison.OrdinalIgnoreCase) &&
                    !path.Value.EndsWith("/user/ForgotPassword", StringComparison.OrdinalIgnoreCase))
                {
                    var auth = ctx.Request.Headers.Authorization.ToString().Split(' ', 2);
                    Driver driver;
                    lock (b) driver = auth.Length == 2 && auth[0].Equals("Bearer", StringComparison.OrdinalIgnoreCase) ? b.FindByToken(auth[1]) : null;
                    if (driver == null)
                    {
                        ctx.Response.Headers.WWWAuthenticate = "Bearer error=\"invalid_token\"";
                        await Write(ctx, 401, new { message = "invalid_token" });
                        return;
                    }
                    ctx.Items[nameof(Driver)] = driver;
                }
                await next(ctx);
            });

            app.MapPost("/MDTWeb/token", async ctx =>
            {
                var form = ctx.Request.HasFormContentType ? await ctx.Request.ReadFormAsync() : null;
                object reply;
                var status = 400;
                lock (b)
                {
                    string grant = form?["grant_type"], user = form?["username"], password = form?["password"], refresh = form?["refresh_token"];
                    Driver driver = grant switch
                    {
                        "password" => b.Drivers.FirstOrDefault(d => string.Equals(d.UserName, user, StringComparison.OrdinalIgnoreCase) && d.Password == password),
                        "refresh_token" => refresh != null && b.RefreshTokens.TryGetValue(refresh, out var d) ? d : null,
                        _ => null
                    };
                    if (driver == null)
                    {
                        // A request with no form body or no grant_type gets unsupported_grant_type
                        // here, whereas an OAuth 2.0 token endpoint answers a missing required
                        // parameter with invalid_request.
                        reply = new { error = grant is "password" or "refresh_token" ? ApiErrorCodes.InvalidGrant : "unsupported_grant_type" };
                    }
                    else
                    {
                        var (access, newRefresh) = b.IssueToken(driver, grant == "refresh_token" ? refresh : null);
                        // This stub sends the token reply without a Cache-Control: no-store
                        // header, which an OAuth 2.0 token endpoint must send with any reply that
                        // carries tokens.
                        reply = new { access_token = access, token_type = "bearer", expires_in = b.TokenLifetimeSeconds, refresh_token = newRefresh };
                        status = 200;
                    }
                }
                await Write(ctx, status, reply);
            });

            var api = app.MapGroup("/MDTWeb/api");

            // Runs a call on the state under one lock; a null result is an empty 200 reply.
            void Map(string method, string pattern, bool device, Func<Driver, HttpContext, string, object> work) =>
                api.MapMethods(pattern, new[] { method }, async (HttpContext ctx) =>
                {
                    var body = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
                    var driver = ctx.Items[nameof(Driver)] as Driver;
                    try
                    {
                        object result;
                        lock (b)
                        {
                            if (device && !(b.Devices.TryGetValue(ctx.Request.Headers[MDTWebClient.DeviceTokenKey].ToString(), out var owner) && owner == driver))
                                throw new ApiError(404, ApiErrorCodes.DeviceNotFound);
                            result = work(driver, ctx, body);
                        }
                        await Write(ctx, 200, result);
                    }
                    catch (ApiError e) { await Write(ctx, e.Status, new { message = e.Message }); }
                    catch (Exception e) when (e is JsonException or FormatException)
                    {
                        await Write(ctx, 400, new { message = ApiErrorCodes.ErrorUnknown });
                    }
                });
            const string Get = "GET", Post = "POST";
            T Read<T>(string body) => JsonConvert.DeserializeObject<T>(body) ?? throw new ApiError(400);
            int Id(HttpContext ctx) => int.Parse((string)ctx.Request.RouteValues["id"], CultureInfo.InvariantCulture);
            DateTime Now() => DateTime.UtcNow;

            // Device
            Map(Post, "device/register", false, (d, ctx, _) =>
            {
                var token = ctx.Request.Headers[MDTWebClient.DeviceTokenKey].ToString();
                if (string.IsNullOrWhiteSpace(token)) throw new ApiError(400);
                b.Devices[token] = d;
                return d.Account.Id.ToString(CultureInfo.InvariantCulture);
            });
            Map(Post, "device/unregister", true, (d, ctx, _) =>
            {
                b.Devices.Remove(ctx.Request.Headers[MDTWebClient.DeviceTokenKey].ToString());
                return null;
            });

            // Trips: the driver's pending, accepted and started trips are the active ones.
            Map(Get, "trip/active", true, (d, _, _) =>
                d.Trips.Where(t => t.TripStatus is TripStatus.Pending or TripStatus.Accepted or TripStatus.Started).ToList());
            Map(Post, "trip/accept", true, (d, _, body) =>
            {
                var trips = Read<int[]>(body).Select(o => b.Trip(d, o)).ToList();
                if (trips.Any(t => !b.IsOpenPending(t))) throw new ApiError(409, ApiErrorCodes.TripStateUnexpected);
                trips.ForEach(t => { t.Status = (int)TripStatus.Accepted; t.LastUpdated = Now(); });
                return null;
            });
            Map(Post, "trip/reject", true, (d, _, body) =>
            {
                var trips = Read<int[]>(body).Select(o => b.Trip(d, o)).ToList();
                if (trips.Any(t => t.TripStatus != TripStatus.Pending)) throw new ApiError(409, ApiErrorCodes.TripStateUnexpected);
                d.Trips.RemoveAll(trips.Contains);
                return null;
            });
            Map(Post, "trip/NoShow", true, (d, _, body) =>
            {
                var noShow = Read<ReportNoShowModel>(body);
                var trip = b.Trip(d, noShow.OrderNumber);
                if (trip.TripStatus != TripStatus.Accepted || noShow.ReasonId < 1) throw new ApiError(409, ApiErrorCodes.TripStateUnexpected);
                d.NoShows.Add(noShow);
                trip.Status = (int)TripStatus.Cancelled;
                trip.LastUpdated = Now();
                return null;
            });
            Map(Post, "trip/start/{id}", true, (d, ctx, _) => Move(b.Trip(d, Id(ctx)), TripStatus.Accepted, TripStatus.Started, null));
            Map(Post, "trip/stop/{id}", true, (d, ctx, body) =>
                Move(b.Trip(d, Id(ctx)), TripStatus.Started, TripStatus.Stopped, Read<Dictionary<string, int?>>(body).GetValueOrDefault("paymentType")));

            // User
            Map(Get, "user/GetUserAccount", false, (d, _, _) =>
            {
                // The vehicle is the unit of the driver's connected shift.
                d.Account.ShiftId = d.Shift?.Id;
                d.Account.UnitName = d.Shift != null && Backend.IsOn(d.Shift) ? d.Shift.Unit?.DeviceName : null;
                return d.Account;
            });
            Map(Post, "user/ChangePassword", false, (d, _, body) =>
            {
                var change = Read<ChangePasswordModel>(body);
                var pw = change.NewPassword ?? "";
                var errors = new List<string>();
                if (change.OldPassword != d.Password) errors.Add("password_incorrect");
                if (pw.Length < 8) errors.Add("password_required_length,8");
                if (!pw.Any(char.IsDigit)) errors.Add("password_require_digit");
                if (!pw.Any(char.IsLower)) errors.Add("password_require_lowercase");
                if (!pw.Any(char.IsUpper)) errors.Add("password_require_uppercase");
                if (pw.All(char.IsLetterOrDigit)) errors.Add("password_require_non_letter_or_digit");
                if (errors.Count == 0) d.Password = pw;
                return errors;
            });
            Map(Post, "user/ForgotPassword", false, (_, _, body) =>
            {
                var email = Read<string>(body).Trim();
                if (email.Length == 0) throw new ApiError(400);
                // As a mail server would, record the mail; unknown addresses get the same reply.
                if (b.Drivers.Any(x => string.Equals(x.Account.Email, email, StringComparison.OrdinalIgnoreCase)))
                {
                    b.PasswordMails.Add(email);
                    Console.WriteLine($"MDTWebServer: password reset mail sent to {email}");
                }
                return null;
            });

            // Chat
            Map(Get, "chat/messages", true, (d, ctx, _) =>
            {
                string since = ctx.Request.Query["LastUpdated"];
                var after = since == null ? DateTime.MinValue : DateTime.ParseExact(since, "dd-MM-yyyyTHH:mm:ss",
                    CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
                return d.Chat.Where(m => m.LastUpdated > after).OrderBy(m => m.Id).ToList();
            });
            Map(Post, "chat/send", true, (d, _, body) =>
            {
                var text = Read<ChatMessageModel>(body).Message;
                if (string.IsNullOrWhiteSpace(text)) throw new ApiError(400);
                var now = Now();
                d.Chat.Add(new ChatMessage
                {
                    Id = b.NextMessageId(), Message = text, MessageType = (int)ChatMessageType.SentChatMessage, UserId = d.Account.Id,
                    LastUpdated = now, LastSendTime = now, TimeReceived = now, ReadTime = now
                });
                return null;
            });
            Map(Post, "chat/confirmread", true, (d, _, body) =>
            {
                var ids = Read<int[]>(body);
                foreach (var m in d.Chat.Where(m => ids.Contains(m.Id) && m.ReadTime == null))
                    m.ReadTime = m.LastUpdated = Now();
                return null;
            });
            Map(Post, "chat/respond/{id}", true, (d, ctx, _) =>
            {
                var m = b.Message(d, Id(ctx), ChatMessageType.DriverMessage);
                m.DriverResponses ??= new();
                var id = Backend.NextId(b.Drivers.SelectMany(x => x.Chat).SelectMany(x => x.DriverResponses ?? new()).Select(r => r.Id));
                m.DriverResponses.Add(new DriverResponse { Id = id, MessageId = m.Id });
                m.LastUpdated = Now();
                return null;
            });
            Map(Post, "chat/respondchecklist/{id}", true, (d, ctx, body) =>
            {
                var m = b.Message(d, Id(ctx), ChatMessageType.DriverCheckList);
                var answers = Read<List<DriverCheckListAnswerValue>>(body);
                if (m.Submitted) throw new ApiError(409);
                var items = m.DriverCheckListItems ?? new();
                if (answers.Any(a => items.FirstOrDefault(i => i.Id == a.DriverCheckListItemId) is not { } item ||
                                     a.DriverCheckListAnswerOptionId is int o && !(item.AnswerOptions ?? new()).Any(x => x.Id == o)))
                    throw new ApiError(400);
                var next = Backend.NextId(b.Drivers.SelectMany(x => x.Chat).SelectMany(x => x.DriverCheckListItems ?? new())
                    .SelectMany(i => i.AnswerValues ?? new()).Select(v => v.Id));
                foreach (var a in answers) a.Id = next++;
                m.SetAnswerValues(answers);
                m.Submitted = true;
                m.LastUpdated = Now();
                return null;
            });

            // Version
            Map(Get, "versioninfo/current", false, (_, _, _) => b.AppVersion);

            // Shift
            Map(Post, "shift/connect/{id}", false, (d, ctx, _) =>
            {
                var unit = b.Units.FirstOrDefault(u => u.Id == Id(ctx)) ?? throw new ApiError(404, ApiErrorCodes.UnitNotFound);
                if (d.Shift != null && Backend.IsOn(d.Shift) && d.Shift.Unit?.Id != unit.Id ||
                    b.Drivers.Any(x => x != d && x.Shift != null && Backend.IsOn(x.Shift) && x.Shift.Unit?.Id == unit.Id))
                    throw new ApiError(409, ApiErrorCodes.ShiftStateUnexpected);
                d.Shift ??= new Shift { Id = Backend.NextId(b.Drivers.Where(x => x.Shift != null).Select(x => x.Shift.Id)), LogonCode = d.Account.Id };
                d.Shift.Unit = unit;
                if (!Backend.IsOn(d.Shift)) Backend.SetState(d.Shift, ShiftConnectionState.Connected);
                return null;
            });
            Map(Post, "shift/reconnect", false, (d, _, _) =>
            {
                var s = b.Shift(d);
                if (s.Unit == null) throw new ApiError(404, ApiErrorCodes.ShiftNotFound);
                if (!Backend.IsOn(s)) Backend.SetState(s, ShiftConnectionState.Connected);
                return null;
            });
            Map(Get, "shift/current", false, (d, _, _) => b.Shift(d));
            Map(Post, "shift/alive", false, (d, _, body) =>
            {
                if (!Backend.IsOn(b.Shift(d))) throw new ApiError(409, ApiErrorCodes.ShiftStateUnexpected);
                d.LastAlive = Read<AliveModel>(body);
                return null;
            });
            Map(Post, "shift/disconnect", false, (d, _, body) =>
            {
                var s = b.Shift(d);
                var force = Read<Dictionary<string, bool>>(body).GetValueOrDefault("force");
                if (s.ShiftConnectionState == ShiftConnectionState.LoggedOn && !force) throw new ApiError(409, ApiErrorCodes.ShiftStateUnexpected);
                Backend.SetState(s, ShiftConnectionState.Disconnected);
                return null;
            });
            Map(Post, "shift/start", false, (d, _, body) => Switch(b.Shift(d), Read<LatLngModel>(body), ShiftConnectionState.Connected, ShiftConnectionState.LoggedOn));
            Map(Post, "shift/stop", false, (d, _, body) => Switch(b.Shift(d), Read<LatLngModel>(body), ShiftConnectionState.LoggedOn, ShiftConnectionState.LoggedOff));

            // Payment: active gives the running payment, and an ended one once more so the app
            // learns how it ended; status gives the payment with that id.
            Map(Get, "payment/active", true, (d, _, _) =>
            {
                var p = b.Payment(d);
                if (p?.EndTime == null) return p;
                if (d.PaymentEndReported) return null;
                d.PaymentEndReported = true;
                return p;
            });
            Map(Get, "payment/status/{id}", true, (d, ctx, _) =>
                b.Payment(d) is { } p && p.Id == Id(ctx) ? p : throw new ApiError(404));

            return app;
        }

        static object Move(Trip trip, TripStatus from, TripStatus to, int? paymentType)
        {
            if (trip.TripStatus != from) throw new ApiError(409, ApiErrorCodes.TripStateUnexpected);
            trip.Status = (int)to;
            if (to == TripStatus.Stopped) trip.PaymentTypeValue = paymentType;
            trip.LastUpdated = DateTime.UtcNow;
            return null;
        }

        static object Switch(Shift shift, LatLngModel at, ShiftConnectionState from, ShiftConnectionState to)
        {
            if (shift.ShiftConnectionState != from && !(to == ShiftConnectionState.LoggedOn && shift.ShiftConnectionState == ShiftConnectionState.LoggedOff))
                throw new ApiError(409, ApiErrorCodes.ShiftStateUnexpected);
            Backend.SetState(shift, to);
            if (to == ShiftConnectionState.LoggedOn) shift.Status = (int)ShiftStatus.Default;
            return null;
        }

        static Task Write(HttpContext ctx, int status, object value)
        {
            ctx.Response.StatusCode = status;
            if (value == null) return Task.CompletedTask;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            return ctx.Response.WriteAsync(JsonConvert.SerializeObject(value));
        }
    }
}
