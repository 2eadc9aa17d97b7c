/*
 * Loads chat messages and the active payment when the main page is initialized, and swaps the menu
 * icon for a badge version while unread chats exist. Each fetch is guarded separately, so a
 * failure in one does not stop the other. The unread-count subscription is active only while the
 * view is shown.
 */
using System;
using System.Threading.Tasks;
using EllaRen.ViewModels.Base;
using EllaRen.SQLite;
using EllaRen.Models;
using Xamarin.Forms;
using MDTWeb.Models;
using MDTWeb.Handlers;
using EllaRen;
using EllaRen.Services;

namespace EllaRen.ViewModels
{
	public class MainPageViewModel : BaseViewModel
	{
		private readonly IChatMessageHandler chatMessageHandler;
		private readonly IPaymentHandler paymentHandler;

		public const string DefaultMenuIcon = "hamburger.png";
		public const string BadgeMenuIcon = "hamburger_badge.png";

		public string HamburgerMenuIcon
		{
			get => hamburgerIcon;
			set => SetPropertyAndNotifyChanged(ref hamburgerIcon, value,
				nameof(HamburgerMenuIcon));
		}
		private string hamburgerIcon;

		public MainPageViewModel(IChatMessageHandler chatMessageHandler, IPaymentHandler paymentHandler)
		{
			this.chatMessageHandler = chatMessageHandler;
			this.paymentHandler = paymentHandler;
			HamburgerMenuIcon = DefaultMenuIcon;
		}

		public override void Initialize(object navigationData)
		{
			// The fetch runs on the thread pool and is not awaited, so Initialize returns at once
			// and ignores navigationData.
			Task.Run(async () =>
			{
				await Initialize();
			}).ConfigureAwait(true);
		}

		public async Task Initialize()
		{
			// The timestamp is read outside both try blocks, so a failure here ends the method
			// before either fetch.
			var lastUpdated = await App.JalmetecRemoteStorage.GetLastUpdatedAsync();

			try
			{
				await chatMessageHandler.GetChatMessages(App.MDTClient, lastUpdated);
			}
			catch (Exception e)
			{
				Logger.Error("Could not get chats", e);
			}
			try
			{
				await paymentHandler.GetActivePayment(App.MDTClient);
			}
			catch (Exception e)
			{
				Logger.Error("Could not get active payment", e);
			}
		}

		public override void OnViewAppearing()
		{
			base.OnViewAppearing();

			MessagingCenter.Subscribe<JalmetecRemoteStorage, int>(this, MessageKeys.NewUnreadChatMessages, (db, count) =>
			{
				// Any positive count shows the badge icon, and zero restores the plain one.
				HamburgerMenuIcon = count > 0 ? BadgeMenuIcon : DefaultMenuIcon;
			});
		}

		public override void OnViewDisappearing()
		{
			base.OnViewDisappearing();

			// Unsubscribing here stops icon updates while the page is hidden.
			MessagingCenter.Unsubscribe<JalmetecRemoteStorage, int>(this, MessageKeys.NewUnreadChatMessages);
		}
	}
}
