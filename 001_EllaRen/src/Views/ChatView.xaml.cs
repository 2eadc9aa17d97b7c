/*
 * Keeps the chat list scrolled to its newest message. The constructor wraps ChatCollectionView in
 * a ScrollHelper whose ReadyToScroll timer event is handled only while the page is visible. Each
 * event looks up the last message of the bound ChatViewModel and scrolls it into view on the main
 * thread after a short wait, without animation.
 */
using EllaRen.Helpers;
using EllaRen.Models.Chat;
using EllaRen.Services.Device;
using EllaRen.ViewModels;
using System;
using System.Threading.Tasks;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace EllaRen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatView : BaseContentPage
    {
        /// <summary>
        /// Milliseconds, used both as the ScrollHelper delay and as the extra wait before each
        /// ScrollTo call.
        /// </summary>
        private const int ScrollDelay = 250;
        private readonly ScrollHelper scrollHelper;

        private readonly IDeviceService deviceService;

        public ChatViewModel Model => BindingContext as ChatViewModel;

        public ChatView()
        {
            InitializeComponent();

            // Allows the send button to become first responder on iOS, so tapping it need not
            // dismiss the keyboard.
            buttonSendMessage.On<Xamarin.Forms.PlatformConfiguration.iOS>().SetCanBecomeFirstResponder(true);

            deviceService = ViewModelLocator.Resolve<IDeviceService>();

            scrollHelper = new ScrollHelper(
                ChatCollectionView,
                ScrollDelay);
        }

        private void ScrollHelper_ReadyToScroll(
            object sender,
            System.Timers.ElapsedEventArgs e)
        {
            ScrollToPosition(Model, false);
        }

        private void ScrollToPosition(ChatViewModel chatViewModel, bool animateScroll)
        {
            ChatMessageModel chatMessage = chatViewModel.ChatMessageGroups.LastMessage();
            // With no last message there is nothing to scroll to, so no main-thread work is
            // queued.
            if (chatMessage != null)
            {
                // ReadyToScroll carries System.Timers arguments, so it may fire off the UI thread,
                // and ScrollTo must be marshalled back.
                deviceService.BeginInvokeOnMainThread(async () =>
                {
                    await Task.Delay(ScrollDelay);

                    ChatCollectionView.ScrollTo(
                        chatMessage,
                        position: Xamarin.Forms.ScrollToPosition.Start,
                        animate: animateScroll);
                });
            }
        }

        protected override void OnAppearing()
        {
            // Handling the event only between OnAppearing and OnDisappearing keeps a hidden page
            // from scrolling and pairs each subscription with its removal.
            scrollHelper.ReadyToScroll += ScrollHelper_ReadyToScroll;

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            scrollHelper.ReadyToScroll -= ScrollHelper_ReadyToScroll;

            base.OnDisappearing();
        }
    }
}
