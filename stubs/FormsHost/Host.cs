// Stands in for the phone and its Xamarin.Forms platform (the Android head's Forms.Init,
// FormsAppCompatActivity and the renderers' page lifecycle): it sets the platform services, runs
// the main thread, enables the platform on every element under the Application, sends
// Appearing/Disappearing as pages become visible or hidden, shows alerts, action sheets and
// toasts as text, and takes the phone's input as commands (Commands.cs).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsHost
{
    public sealed partial class Host
    {
        readonly object outputLock = new object();
        readonly List<object> openDialogs = new List<object>();
        List<Page> shownPages = new List<Page>();
        Application attachedApplication;
        bool updatingPages;
        int httpRequestsInFlight;

        /// <summary>Where the phone's screen, alerts and toasts are written.</summary>
        public TextWriter Out { get; set; }

        public MainThread MainThread { get; } = new MainThread();

        /// <summary>The phone's app data folder: ELLAREN_DATA_DIR, else a folder under local application data.</summary>
        public string DataDirectory { get; } = Environment.GetEnvironmentVariable("ELLAREN_DATA_DIR") is string dir && dir.Length > 0
            ? dir
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "EllaRen");

        /// <summary>The phone's notification setting for the app (the `notifications off|on` command).</summary>
        public bool NotificationsEnabled { get; set; } = true;

        public bool HasQuit { get; private set; }

        /// <summary>Raised by `quit`, end of input, or the app quitting itself.</summary>
        public event Action Quitting;

        public Host(TextWriter output = null)
        {
            Out = output ?? Console.Out;
        }

        /// <summary>Does what Forms.Init does on the phone, and registers the platform's services.</summary>
        public void Start()
        {
            Directory.CreateDirectory(DataDirectory);
            MainThread.UnhandledException += ex => WriteLine($"unhandled exception: {ex}");
            MainThread.AfterWork += UpdatePages;
            Device.PlatformServices = new HostPlatformServices(this);
            Device.Info = new HostDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, HostSystemResourcesProvider>();
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, OnAlert);
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, OnActionSheet);
            DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(new Observer<KeyValuePair<string, object>>(OnHttpEvent));
            }));
            RegisterPlatformServices();
        }

        /// <summary>The app's platform services (AppServices.cs).</summary>
        partial void RegisterPlatformServices();

        public void WriteLine(string line)
        {
            lock (outputLock) Out.WriteLine(line);
        }

        public void Quit()
        {
            if (HasQuit) return;
            HasQuit = true;
            Quitting?.Invoke();
        }

        #region Pages

        /// <summary>
        /// The pages on screen, outermost first: the top modal page that is no popup (else
        /// MainPage) with the pages it shows (a navigation page's current page, a master-detail
        /// page's flyout and detail, a tabbed page's current page), then the popups over it.
        /// </summary>
        public IReadOnlyList<Page> VisiblePages
        {
            get
            {
                var pages = new List<Page>();
                var main = Application.Current?.MainPage;
                if (main == null) return pages;
                var modals = main.Navigation.ModalStack;
                int bottom = modals.Count - 1;
                while (bottom >= 0 && IsPopup(modals[bottom])) bottom--;
                AddVisible(pages, bottom >= 0 ? modals[bottom] : main);
                for (int i = bottom + 1; i < modals.Count; i++) AddVisible(pages, modals[i]);
                return pages;
            }
        }

        /// <summary>A popup shows over the page beneath, which stays visible (AppServices.cs).</summary>
        bool IsPopup(Page page)
        {
            bool popup = false;
            IsPopupPage(page, ref popup);
            return popup;
        }

        partial void IsPopupPage(Page page, ref bool popup);

        /// <summary>The pages a person reads: the visible pages that are not containers of others.</summary>
        public IReadOnlyList<Page> VisibleContentPages =>
            VisiblePages.Where(p => !(p is NavigationPage || p is FlyoutPage || p is TabbedPage)).ToList();

        /// <summary>The page on top: the last popup, else the page shown in the detail, modal or main page.</summary>
        public Page VisiblePage => VisibleContentPages.LastOrDefault();

        static void AddVisible(List<Page> pages, Page page)
        {
            if (page == null || pages.Contains(page)) return;
            pages.Add(page);
            switch (page)
            {
                case NavigationPage navigationPage:
                    AddVisible(pages, navigationPage.CurrentPage);
                    break;
                case FlyoutPage flyoutPage:
                    AddVisible(pages, flyoutPage.Flyout);
                    AddVisible(pages, flyoutPage.Detail);
                    break;
                case TabbedPage tabbedPage:
                    AddVisible(pages, tabbedPage.CurrentPage);
                    break;
            }
        }

        /// <summary>
        /// Runs on the main thread after each piece of work: enables the platform on what is under
        /// the Application, then sends Disappearing to pages no longer visible and Appearing to
        /// newly visible ones, as the renderers do when their views leave or join the window.
        /// </summary>
        void UpdatePages()
        {
            if (updatingPages) return;
            updatingPages = true;
            try
            {
                var application = Application.Current;
                if (application != attachedApplication)
                {
                    if (attachedApplication != null) attachedApplication.DescendantAdded -= OnDescendantAdded;
                    attachedApplication = application;
                    if (application != null) application.DescendantAdded += OnDescendantAdded;
                }
                for (int round = 0; round < 10; round++)
                {
                    var visible = VisiblePages;
                    foreach (var page in visible) EnablePlatform(page);
                    var hidden = shownPages.Where(p => !visible.Contains(p)).Reverse().ToList();
                    var appeared = visible.Where(p => !shownPages.Contains(p)).ToList();
                    if (hidden.Count == 0 && appeared.Count == 0) break;
                    shownPages = visible.ToList();
                    foreach (var page in hidden) Send(page.SendDisappearing);
                    foreach (var page in appeared)
                    {
                        if (VisiblePages.Contains(page)) Send(page.SendAppearing);
                        else shownPages.Remove(page);
                    }
                }
            }
            finally
            {
                updatingPages = false;
            }
        }

        void Send(Action lifecycleEvent)
        {
            try { lifecycleEvent(); }
            catch (Exception ex) { WriteLine($"unhandled exception: {ex}"); }
        }

        static void OnDescendantAdded(object sender, ElementEventArgs e) => EnablePlatform(e.Element);

        static void EnablePlatform(Element element)
        {
            if (element is VisualElement visualElement && !visualElement.IsPlatformEnabled)
                Render(visualElement);
            foreach (var descendant in element.Descendants())
            {
                if (descendant is VisualElement ve && !ve.IsPlatformEnabled) Render(ve);
            }
        }

        static void Render(VisualElement element)
        {
            element.IsPlatformEnabled = true;
            RenderAppView(element);
        }

        /// <summary>The app's own renderers (AppServices.cs).</summary>
        static partial void RenderAppView(VisualElement element);

        #endregion

        #region Alerts, action sheets

        void OnAlert(Page page, AlertArguments alert)
        {
            lock (openDialogs) openDialogs.Add(alert);
            WriteLine(DescribeDialog(alert));
        }

        void OnActionSheet(Page page, ActionSheetArguments sheet)
        {
            lock (openDialogs) openDialogs.Add(sheet);
            WriteLine(DescribeDialog(sheet));
        }

        static IEnumerable<string> Buttons(object dialog)
        {
            switch (dialog)
            {
                case AlertArguments alert:
                    return new[] { alert.Accept, alert.Cancel }.Where(b => b != null);
                case ActionSheetArguments sheet:
                    return (sheet.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { sheet.Destruction, sheet.Cancel }).Where(b => b != null);
                default:
                    return Enumerable.Empty<string>();
            }
        }

        static string DescribeDialog(object dialog)
        {
            var buttons = string.Join(" ", Buttons(dialog).Select(b => $"[{b}]"));
            if (dialog is AlertArguments alert)
                return $"alert: {alert.Title}{(string.IsNullOrEmpty(alert.Message) ? "" : " | " + alert.Message)} | {buttons}";
            return $"action sheet: {((ActionSheetArguments)dialog).Title} | {buttons}";
        }

        /// <summary>The alert or action sheet on top, if any.</summary>
        public object OpenDialog
        {
            get { lock (openDialogs) return openDialogs.LastOrDefault(); }
        }

        /// <summary>Presses a button of the dialog on top; false when there is none or no such button.</summary>
        public bool Answer(string button)
        {
            var dialog = OpenDialog;
            var match = Buttons(dialog).FirstOrDefault(b => string.Equals(b, button, StringComparison.OrdinalIgnoreCase));
            if (match == null) return false;
            CloseDialog(dialog);
            if (dialog is AlertArguments alert) alert.SetResult(match == alert.Accept);
            else ((ActionSheetArguments)dialog).SetResult(match);
            return true;
        }

        /// <summary>The back key cancels the dialog on top: an alert answers false, a sheet null.</summary>
        bool CancelDialog()
        {
            var dialog = OpenDialog;
            if (dialog == null) return false;
            CloseDialog(dialog);
            if (dialog is AlertArguments alert) alert.SetResult(false);
            else ((ActionSheetArguments)dialog).SetResult(null);
            return true;
        }

        void CloseDialog(object dialog)
        {
            lock (openDialogs) openDialogs.Remove(dialog);
        }

        #endregion

        #region Waiting for the app to settle

        void OnHttpEvent(KeyValuePair<string, object> e)
        {
            if (e.Key == "System.Net.Http.HttpRequestOut.Start") Interlocked.Increment(ref httpRequestsInFlight);
            else if (e.Key == "System.Net.Http.HttpRequestOut.Stop") Interlocked.Decrement(ref httpRequestsInFlight);
        }

        /// <summary>
        /// Waits until the app settles (no work on the main thread for a moment, no queued pool
        /// work, no HTTP request in flight), at most <paramref name="timeout"/>.
        /// </summary>
        public void WaitForIdle(TimeSpan? timeout = null)
        {
            // Longer than the app's own short delays (a button's 400 ms ripple before its work).
            var quiet = TimeSpan.FromMilliseconds(600);
            var deadline = DateTime.UtcNow + (timeout ?? TimeSpan.FromSeconds(15));
            while (DateTime.UtcNow < deadline)
            {
                if (MainThread.IsQuietFor(quiet) && ThreadPool.PendingWorkItemCount == 0 &&
                    Interlocked.CompareExchange(ref httpRequestsInFlight, 0, 0) <= 0)
                {
                    // Page changes made off the main thread are brought up to date too.
                    var changed = MainThread.Invoke(() =>
                    {
                        var old = shownPages;
                        UpdatePages();
                        return old != shownPages;
                    });
                    if (!changed) return;
                }
                Thread.Sleep(20);
            }
        }

        sealed class Observer<T> : IObserver<T>
        {
            readonly Action<T> onNext;
            public Observer(Action<T> onNext) => this.onNext = onNext;
            public void OnCompleted() { }
            public void OnError(Exception error) { }
            public void OnNext(T value) => onNext(value);
        }

        #endregion
    }
}
