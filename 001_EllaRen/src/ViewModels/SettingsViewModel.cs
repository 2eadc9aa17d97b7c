/*
 * Backs the settings page: it offers the list of navigation apps, reads and writes the preferred
 * one through the settings service, and opens the edit-password and about pages. The preferred
 * value is stored as a type and shown as its display string, converted both ways by MapsHelper.
 * Each command logs an event after acting.
 */
using System.Collections.Generic;
using System.Windows.Input;
using EllaRen.Helpers;
using EllaRen.Services.Settings;
using EllaRen.ViewModels.Base;
using Xamarin.Forms;
using EllaRen;

namespace EllaRen.ViewModels
{
	public class SettingsViewModel : BaseViewModel
	{
		readonly ISettingsService settingsService;

		/// <summary>
		/// A new list is built from the option display strings on every read.
		/// </summary>
		public IEnumerable<string> NavigationSoftwareOptions => new List<string>(MapsHelper.NavigationSoftwareOptions.Values);

		public string PreferredNavigationSoftware
		{
			get => MapsHelper.DisplayStringFromNavigationSoftware(settingsService.PreferredNavigationSoftware);
			// Selection goes through SelectNavigationSoftware, so an unrecognized string is
			// ignored.
			set => SelectNavigationSoftware(value);
		}

		public ICommand OpenNavigationPickerCommand { get; }
		public ICommand GoToEditPasswordCommand { get; }
		public ICommand GoToAboutPageCommand { get; }

		public SettingsViewModel(ISettingsService settingsService)
		{
			this.settingsService = settingsService;

			OpenNavigationPickerCommand = new Command(() =>
			{
				OpenNavigationPicker();
				EventLogger?.LogEvent("OpenNavigationPicker");
			});

			GoToEditPasswordCommand = new Command(() =>
			{
				NavigationService.NavigateTo<EditPasswordViewModel>();
				EventLogger?.LogEvent("EditPassword");
			});

			GoToAboutPageCommand = new Command(() =>
			{
				NavigationService.NavigateTo<AboutViewModel>();
				EventLogger?.LogEvent("AboutView");
			});
		}

		public void OpenNavigationPicker()
		{
			// Only sends a message under OpenNavigationPickerAction. Whatever subscribes to that
			// key shows the picker.
			MessagingCenter.Send(this, MessageKeys.OpenNavigationPickerAction);
		}

		public void SelectNavigationSoftware(string navigationSoftwareString)
		{
			var software = MapsHelper.NavigationSoftwareFromString(navigationSoftwareString);
			// A string that maps to no navigation software leaves the stored preference unchanged
			// and logs nothing.
			if (software.HasValue)
			{
				settingsService.PreferredNavigationSoftware = software.Value;
				EventLogger?.LogEvent("SelectNavigationSoftware", "SelectedItem", navigationSoftwareString);
			}
		}
	}
}
