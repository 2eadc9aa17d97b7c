/*
 * Backs the side menu: it holds four fixed menu items, shows the signed-in user's name, email and
 * vehicle, and keeps an unread-chat count that drives a badge flag. A tap parses the item's tag
 * back into a MenuPageAction and either navigates to a detail view inside the main page or logs
 * off. User data and unread counts arrive through MessagingCenter subscriptions. These are made
 * when the view appears and removed when it disappears.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using EllaRen.Common;
using EllaRen.Models;
using EllaRen.Resources;
using EllaRen.SQLite;
using EllaRen.ViewModels.Base;
using MDTWeb.Handlers;
using MDTWeb.Models;
using Xamarin.Forms;
using EllaRen;
using EllaRen.Services;

namespace EllaRen.ViewModels
{
	public class MenuViewModel : BaseViewModel
	{
		/// <summary>
		/// Member names are used as item tags and are parsed back by MenuItemTapped, so
		/// renaming one also changes the tag that must match.
		/// </summary>
		public enum MenuPageAction
		{
			Trips,
			Chat,
			Settings,
			LogOff
		}

		private readonly IUserAccountHandler userAccountHandler;
		/// <summary>
		/// The item instances are static, so every MenuViewModel shares the same objects. Tag and
		/// AutomationId are both the enum member name.
		/// </summary>
		private static readonly IconMenuPageItem TripsMenuItem = new IconMenuPageItem()
		{
			Title = AppResources.Trips,
			IconSource = IconFont.IconCarArrowRight,
			Tag = MenuPageAction.Trips.ToString(),
			AutomationId = MenuPageAction.Trips.ToString(),
		};
		public static readonly IconMenuPageItem ChatMessagesItem = new IconMenuPageItem()
		{
			Title = AppResources.Messages,
			IconSource = IconFont.IconChat,
			Tag = MenuPageAction.Chat.ToString(),
			AutomationId = MenuPageAction.Chat.ToString(),
		};
		public static readonly IconMenuPageItem SettingsItem = new IconMenuPageItem()
		{
			Title = AppResources.Settings,
			IconSource = IconFont.IconSettings,
			Tag = MenuPageAction.Settings.ToString(),
			AutomationId = MenuPageAction.Settings.ToString(),
		};
		public static readonly IconMenuPageItem LogOffItem = new IconMenuPageItem()
		{
			Title = AppResources.ButtonLogOffText,
			IconSource = IconFont.IconLogout,
			Tag = MenuPageAction.LogOff.ToString(),
			AutomationId = MenuPageAction.LogOff.ToString(),
		};

		/// <summary>
		/// List order sets the order shown in the menu.
		/// </summary>
		public List<IconMenuPageItem> MenuPageItems { get; }
			= new List<IconMenuPageItem>
			{
				TripsMenuItem,
				ChatMessagesItem,
				SettingsItem,
				LogOffItem
			};

		private string email;
		private string fullname;
		private bool hasUnreadItems;
		private string unitConnectionString;
		private int unreadChatMessages;

		public MenuViewModel(IUserAccountHandler userAccountHandler)
		{
			this.userAccountHandler = userAccountHandler;
			// Going through the setter also sets HasUnreadItems to false.
			UnreadChatMessages = 0;
		}

		public bool HasUnreadItems
		{
			get => hasUnreadItems;
			set => SetPropertyAndNotifyChanged(ref hasUnreadItems, value, nameof(HasUnreadItems));
		}

		public int UnreadChatMessages
		{
			get => unreadChatMessages;
			set
			{
				SetPropertyAndNotifyChanged(ref unreadChatMessages, value, nameof(UnreadChatMessages));
				// HasUnreadItems follows the count: 3 gives true, and 0 gives false.
				HasUnreadItems = value > 0;
			}
		}

		public string FullName
		{
			get => fullname;
			set => SetPropertyAndNotifyChanged(ref fullname, value, nameof(FullName));
		}

		public string Email
		{
			get => email;
			set => SetPropertyAndNotifyChanged(ref email, value, nameof(Email));
		}

		public string UnitConnectionString
		{
			get => unitConnectionString;
			set => SetPropertyAndNotifyChanged(ref unitConnectionString, value, nameof(UnitConnectionString));
		}

		/// <summary>
		/// Each read of this property builds a new Command instance.
		/// </summary>
		public ICommand MenuItemTappedCommand => new Command<IconMenuPageItem>(MenuItemTapped);

		public async void LoadUserAccount()
		{
			// With no cached account, the fetched account, or null on failure, is stored and the
			// method returns. The name, email and vehicle fields are filled only by a later call
			// that finds App.UserAccount set.
			if (App.UserAccount == null)
			{
				UserAccount userAccount = null;
				try
				{
					userAccount = await userAccountHandler.GetUserAccountAsync(App.MDTClient);
				}
				catch (Exception e)
				{
					Logger.Error("Could not get user", e);
				}
				App.UserAccount = userAccount;
				return;
			}

			if (App.UserAccount != null)
			{
				FullName = App.UserAccount.FullName;
				Email = App.UserAccount.Email;
				// With a unit name of "Car 12", the text becomes the "connected to vehicle"
				// resource text, a space, then "Car 12". A blank or missing unit name shows "-".
				UnitConnectionString = !string.IsNullOrWhiteSpace(App.UserAccount.UnitName)
					? AppResources.ConnectedToVehicle + " " + App.UserAccount.UnitName
					: "-";
			}
		}

		void MenuItemTapped(IconMenuPageItem item)
		{
			// Enum.Parse throws on a tag that matches no MenuPageAction member, so each item's Tag
			// must be an exact member name.
			var action = Enum.Parse(typeof(MenuPageAction), item.Tag);

			switch ((MenuPageAction)action)
			{
				case MenuPageAction.Trips:
					Trips();
					break;
				case MenuPageAction.Chat:
					Chat();
					break;
				case MenuPageAction.Settings:
					OpenSettings();
					break;
				case MenuPageAction.LogOff:
					LogOff();
					break;
				default: throw new ArgumentOutOfRangeException("MenuItemTapped not implemented for this IconMenuPageItem");
			}
		}

		void Trips()
		{
			// Each target opens as a detail view hosted by the main page rather than as a separate
			// page.
			NavigationService.NavigateToDetailView<TripsViewModel, MainPageViewModel>();
			EventLogger?.LogEvent("Trips");
		}

		void Chat()
		{
			NavigationService.NavigateToDetailView<ChatViewModel, MainPageViewModel>();
			EventLogger?.LogEvent("Chat");
		}

		void OpenSettings()
		{
			NavigationService.NavigateToDetailView<SettingsViewModel, MainPageViewModel>();
			EventLogger?.LogEvent("OpenSettings");
		}

		void LogOff()
		{
			App.LogOff();
			EventLogger?.LogEvent("LogOff");
		}

		public override void OnViewAppearing()
		{
			// Both subscriptions are made before the first load, so a change raised after this
			// point triggers a reload or count update.
			MessagingCenter.Subscribe<JalmetecRemoteStorage, int>(this, MessageKeys.NewUnreadChatMessages, (db, count) =>
			{
				UnreadChatMessages = count;
			});

			MessagingCenter.Subscribe<Application, UserAccount>(this, MessageKeys.UserAccountChanged, (app, userAccount) =>
			{
				LoadUserAccount();
			});

			LoadUserAccount();
			// The base call comes after the subscriptions and the first load.
			base.OnViewAppearing();
		}

		public override void OnViewDisappearing()
		{
			MessagingCenter.Unsubscribe<JalmetecRemoteStorage, int>(this, MessageKeys.NewUnreadChatMessages);
			MessagingCenter.Unsubscribe<Application, UserAccount>(this, MessageKeys.UserAccountChanged);
			base.OnViewDisappearing();
		}
	}
}
