// The Android head's part, and no more: starts the phone stand-in (stubs/FormsHost), hands the
// device token over, creates App (with --open <ViewModel> as a notification tap does), sends
// Start, maps the activity's sleep/resume and the data notifications to the app, and runs the
// phone's input until `quit` or the end of input.
//   MDTWEB_BASE_URL=http://127.0.0.1:5080 dotnet run --project example [-- --open <ViewModel>] [--mocked]
using System;
using System.Linq;
using System.Threading.Tasks;
using EllaRen;
using EllaRen.Mocking;
using EllaRen.Notifications;
using EllaRen.ViewModels;
using MDTWeb.Handlers;
using SolneTor;

var openIndex = Array.IndexOf(args, "--open");
var open = openIndex >= 0 && openIndex + 1 < args.Length ? args[openIndex + 1] : null;
var mocked = args.Contains("--mocked");

var host = new FormsHost.Host();
host.Start();
App app = null;
host.MainThread.Invoke(() =>
{
    if (mocked)
    {
        // The chat handler first: App's storage listens to the one registered when App is first used.
        ViewModelLocator.UpdateDependency<IChatMessageHandler>(MockedChatMessageHandler.Instance);
        App.MDTClient = new MockedMDTWebClient(App.MDTBaseUri, App.MDTTokenUri);
    }
    // The token Firebase Messaging gives the phone.
    App.UpdateDeviceToken($"fcm-{Environment.MachineName.ToLowerInvariant()}");
    app = open == null ? new App() : new App(open);
    app.SendStart();
});
host.AddCommand("sleep", _ => app.SendSleep());
host.AddCommand("resume", _ => app.SendResume());
host.AddCommand("push", rest =>
{
    var parts = rest.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
    // The messaging service receives data messages off the main thread.
    if (parts.Length > 0) Task.Run(() => OnDataMessage(parts[0], parts.Length > 1 ? parts[1] : ""));
    else host.WriteLine("usage: push fetch|chat|cancelTrip [uri]");
});
host.WaitForIdle();
host.RunLoop(Console.In, echo: Console.IsInputRedirected);
host.MainThread.Stop();

/// <summary>A data notification: fetch (a trip, shift or payment uri), chat, cancelTrip.</summary>
async Task OnDataMessage(string action, string uri)
{
    try
    {
        var client = App.MDTClient;
        var segments = uri.Split('/', StringSplitOptions.RemoveEmptyEntries);
        switch (action)
        {
            case NotificationDataKeys.FetchAction when segments.Contains(TripHandler.Entity):
            case NotificationDataKeys.CancelTripAction:
                await ViewModelLocator.Resolve<ITripHandler>().GetActiveTrips(client);
                break;
            case NotificationDataKeys.FetchAction when segments.Contains(ShiftHandler.Entity):
                var shiftHandler = ViewModelLocator.Resolve<IShiftHandler>();
                var shift = await shiftHandler.GetCurrentShift(client);
                if (!shift.HasError) shiftHandler.OnShiftChanged(shift.Content);
                break;
            case NotificationDataKeys.FetchAction when segments.Contains(PaymentHandler.Entity):
                var paymentHandler = ViewModelLocator.Resolve<IPaymentHandler>();
                if (uri.Contains(PaymentHandler.StatusUri) && int.TryParse(segments.Last(), out var paymentId))
                    await paymentHandler.GetPaymentStatus(client, paymentId);
                else
                    await paymentHandler.GetActivePayment(client);
                break;
            case NotificationDataKeys.ChatAction:
                var lastUpdated = await App.JalmetecRemoteStorage.GetLastUpdatedAsync();
                await ViewModelLocator.Resolve<IChatMessageHandler>().GetChatMessages(client, lastUpdated);
                break;
            default:
                host.WriteLine($"push: no handler for '{action} {uri}'");
                break;
        }
    }
    catch (Exception ex)
    {
        ViewModelLocator.Resolve<ILogger>().Error("Could not handle data message", ex);
    }
}
