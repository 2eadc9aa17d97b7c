/*
 * Shows one trip, built from a Trip passed as navigation data, and keeps it current from
 * trip-change events while the view is visible. Its commands open an address picker for
 * navigation, or raise MessagingCenter messages for the no-show reason and phone number dialogs.
 * The page must subscribe under those keys to show them.
 */
using System;
using System.Linq;
using System.Windows.Input;
using EllaRen.Common;
using EllaRen.Models;
using EllaRen.Services.Dialog;
using EllaRen.Services.Settings;
using EllaRen.ViewModels.Base;
using MDTWeb.Handlers;
using MDTWeb.Models;
using Xamarin.Forms;
using EllaRen;
using EllaRen.Services;

namespace EllaRen.ViewModels
{
	public class TripDetailViewModel : BaseViewModel
	{
		/// <summary>
		/// Unlike PhoneNumberPickerDialog, this key's text differs from the constant's name.
		/// Subscribers must use the constant rather than the name.
		/// </summary>
		public const string NoShowReasonPickerDialog = "ReportNoShowPickerDialog";
		public const string PhoneNumberPickerDialog = nameof(PhoneNumberPickerDialog);

		readonly IDialogService dialogService;
		readonly ITripHandler tripHandler;
		readonly ISettingsService settingsService;

		TripModel tripModel;
		public TripModel TripModel
		{
			get => tripModel;
			set => SetPropertyAndNotifyChanged(ref tripModel, value, nameof(TripModel));
		}

		public ICommand NavigateCommand { get; }
		public ICommand ReportNoShowCommand { get; }
		public ICommand CallCustomerCommand { get; }

		public TripDetailViewModel(IDialogService dialogService,
				ITripHandler tripHandler,
				ISettingsService settingsService)
		{
			NavigateCommand = new Command(ShowNavigationPickerDialog);
			ReportNoShowCommand = new Command(ShowNoShowDialog);
			CallCustomerCommand = new Command(ShowPhoneNumbersDialog);
			this.dialogService = dialogService;
			this.tripHandler = tripHandler;
			this.settingsService = settingsService;
		}

		void TripHandler_TripChanged(object sender, TripChangedEventArgs e)
		{
			var trip = e.Trip;

			// Only the trip whose id matches the shown one is applied, and it updates the existing
			// model in place. With no model loaded, the null-conditional comparison is false and
			// the event is ignored.
			if (TripModel?.TripId == trip.Id) TripModel.FromTrip(trip);
		}

		public void ShowPhoneNumbersDialog()
		{
			MessagingCenter.Send(this, PhoneNumberPickerDialog);
		}

		public void ShowNoShowDialog()
		{
			MessagingCenter.Send(this, NoShowReasonPickerDialog);
		}

		public async void ShowNavigationPickerDialog()
		{
			var navigationPickerActions = new NavigationPickerActions(MapsService, dialogService, settingsService);

			// With no trip or no navigable address, nothing is shown. An event is logged only when
			// the picker returns a URL.
			if (TripModel == null || !TripModel.NavigableAddresses.Any()) return;

			var url = await navigationPickerActions.ShowAsync(TripModel.NavigableAddresses.ToArray());
			if (url != null) EventLogger?.LogEvent("OnNavigateAddress", "Uri", url.ToString());
		}

		public override void Initialize(object navigationData)
		{
			// Navigation data that is not a Trip leaves TripModel unchanged.
			if (navigationData is Trip trip)
			{
				IsLoading = true;

				TripModel = new TripModel(trip);

				IsLoading = false;
			}
		}

		public override void OnViewAppearing()
		{
			// Change events are handled only between appearing and disappearing. Edits made while
			// the page is hidden reach the model only if TripChanged fires again.
			tripHandler.TripChanged += TripHandler_TripChanged;
			base.OnViewAppearing();
		}

		public override void OnViewDisappearing()
		{
			tripHandler.TripChanged -= TripHandler_TripChanged;
			base.OnViewDisappearing();
		}
	}
}
