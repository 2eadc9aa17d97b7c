/*
 * Code-behind for a trip detail page. It binds three buttons to view-model commands by path and
 * builds, in code, the item template that shows a phone number with its description. While the
 * page is shown it listens through MessagingCenter for view-model messages asking it to pick a
 * phone number or a no-show reason. Calling the customer chooses a number, opens the dialer and
 * logs an analytics event. Reporting a no-show asks for a reason, sends it through the trip
 * handler, then toasts and logs the outcome.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using EllaRen.Common;
using EllaRen.Services.Crashlytics;
using EllaRen.Services.FireBase;
using EllaRen.Services.PlatformDependency;
using EllaRen.Services.Toast;
using EllaRen.ViewModels;
using EllaRen.Views.Custom;
using MDTWeb.Handlers;
using SolneTor;
using SolneTor.Rest;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using EllaRen.Resources;

namespace EllaRen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TripDetailView : BaseContentPage, ICustomLeftBarItem
    {
        /// <summary>
        /// Explicit interface member that returns the icon chosen once in the constructor.
        /// </summary>
        string ICustomLeftBarItem.Icon => leftBarItem;

        private readonly string leftBarItem;

        private readonly ILogger logger = ViewModelLocator.Resolve<ILogger>();
        private readonly string cancelText;
        private readonly IFirebaseAnalytics firebaseAnalytics;
        private readonly IToastService toastService;
        private readonly ICrashlytics crashlytics;

        public TripDetailView()
        {
            // Must run before the next two calls, since they use NavigateToButton, NoShowButton,
            // CallCustomerButton and generalInfo, which the XAML creates.
            InitializeComponent();
            SetButtonBindings();
            AddSectionItems();

            cancelText = AppResources.Cancel;

            var platformDependencyContainer = ViewModelLocator.Resolve<IPlatformDependencyContainer>();
            firebaseAnalytics = platformDependencyContainer.GetFirebaseAnalytics();
            toastService = platformDependencyContainer.GetToastService();
            crashlytics = platformDependencyContainer.GetCrashlytics();

            // InputTransparent is read here with whatever value it has during construction. For a
            // DispatchID 2 user on an input-transparent page, the binding context is cleared, so
            // the button bindings have nothing to resolve.
            if (App.UserAccount != null && InputTransparent)
            {
                if (App.UserAccount.AccessRight.DispatchID == 2)
                {
                    this.BindingContext = null;
                }
            }

            // Only a DispatchID 2 user on a page that is not input-transparent gets the back
            // arrow. With no user account, the default menu icon is used.
            if(App.UserAccount != null && App.UserAccount.AccessRight.DispatchID == 2 && !InputTransparent)
            {
                this.leftBarItem = "arrow_back.png";
            }
            else
            {
                this.leftBarItem = MainPageViewModel.DefaultMenuIcon;
            }
        }

        #region ICustomizableTabbedPage
        public event EventHandler UpdateCoreImage;
        #endregion
        #region -- ICustomLeftBarItem implementation --
        public event EventHandler LeftBarButtonClicked;
        #endregion

        /// <summary>
        /// Runs as a MessagingCenter callback, so nothing awaits it.
        /// </summary>
        private async void CallCustomerAsync(TripDetailViewModel viewModel)
        {
            var callNumbers = viewModel.TripModel.PhoneNumbers.Select(it => it.ToString()).ToArray();

            string phoneNumber;
            // Exactly one number is dialed without asking. Zero or several numbers go to the
            // action sheet, which has no options when the list is empty.
            if (callNumbers.Length == 1)
            {
                phoneNumber = callNumbers[0];
            }
            else
            {
                phoneNumber = await DisplayActionSheet(AppResources.PickPhoneNumber, cancelText, null, callNumbers);
                // A dismissed sheet or the cancel choice returns before dialing, so no analytics
                // event is logged.
                if (string.IsNullOrEmpty(phoneNumber) || phoneNumber == cancelText)
                {
                    return;
                }
            }

            // The chosen text is turned back into a PhoneNumberModel, and that model's Number is
            // what gets dialed.
            Call(new MDTWeb.Models.PhoneNumbers.PhoneNumberModel(phoneNumber).Number);

            var logDictionary = new Dictionary<string, object>
            {
                { "TripId", viewModel.TripModel.TripId },
                { "OrderNumber", viewModel.TripModel.OrderNumber }
            };

            // Logged once the dial attempt returns, even if it failed, because Call handles its
            // own errors.
            firebaseAnalytics?.LogEvent(nameof(CallCustomerAsync), logDictionary);
        }

        /// <summary>
        /// Errors never leave this method. An unsupported dialer shows a specific toast, and any
        /// other exception shows the generic error toast; both are logged.
        /// </summary>
        private void Call(string number)
        {
            try
            {
                PhoneDialer.Open(number);
            }
            catch (FeatureNotSupportedException exc)
            {
                logger.Error("Could not open phone dialer", exc);
                toastService.ShortAlert(AppResources.PhoneDialerNotSupported);
            }
            catch (Exception exc) // Other error has occurred.
            {
                logger.Error("Could not open phone dialer", exc);
                toastService.ShortAlert(AppResources.ExceptionDefault);
            }
        }

        /// <summary>
        /// Receives the view model that sent the NoShowReasonPickerDialog message; a null one is
        /// ignored.
        /// </summary>
        protected async void OnReportNoShowAsync(TripDetailViewModel model)
        {
            if (model == null)
            {
                return;
            }

            var dialog = new NoShowDialog(this);
            await dialog.Show();

            // Cancelling the dialog stops here, before any handler is resolved or request is sent.
            if (dialog.UserCancelled)
            {
                return;
            }

            var tripHandler = ViewModelLocator.Resolve<ITripHandler>();

            RestResponse<Empty> response = null;

            // A thrown exception is only logged and leaves response null, so the flow falls
            // through to the failure toast below.
            try
            {
                response = await tripHandler.ReportNoShow(App.MDTClient, model.TripModel.OrderNumber, dialog.PickedReasonId);
            }
            catch (Exception exc)
            {
                logger.Error("Could not report no show", exc);
            }

            if (response != null)
            {
                // The success toast names the chosen reason by looking up PickedReasonId in
                // NoShowDialog.ReportNoShowReasons. A response with an error shows no toast but is
                // still logged below.
                if (!response.HasError)
                {
                    toastService.ShortAlert(string.Format(CultureInfo.InvariantCulture,
                        AppResources.ReportNoShowSucceeded, NoShowDialog.ReportNoShowReasons[dialog.PickedReasonId]));
                }

                var logDictionary = new Dictionary<string, object>
                {
                    { "TripId", model.TripModel.TripId },
                    { "OrderNumber", model.TripModel.OrderNumber },
                    { "ErrorMessage", response?.ErrorMessage }
                };
                // Logged for both successful and failed responses, with ErrorMessage recording the
                // failure. A null response logs nothing and only shows the failure toast.
                firebaseAnalytics?.LogEvent(nameof(OnReportNoShowAsync), logDictionary);
            }
            else
            {
                toastService.ShortAlert(AppResources.ReportNoShowFailed);
            }
        }

        protected override void OnAppearing()
        {
            // Subscribing here and unsubscribing in OnDisappearing means the view-model messages
            // are handled only while this page is on screen.
            MessagingCenter.Subscribe<TripDetailViewModel>(this, TripDetailViewModel.NoShowReasonPickerDialog, OnReportNoShowAsync);
            MessagingCenter.Subscribe<TripDetailViewModel>(this, TripDetailViewModel.PhoneNumberPickerDialog, CallCustomerAsync);

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // Removes both subscriptions made in OnAppearing, so a hidden page no longer opens
            // dialogs or dials.
            MessagingCenter.Unsubscribe<TripDetailViewModel>(this, TripDetailViewModel.NoShowReasonPickerDialog);
            MessagingCenter.Unsubscribe<TripDetailViewModel>(this, TripDetailViewModel.PhoneNumberPickerDialog);

            base.OnDisappearing();
        }

        #region Bindings

        /// <summary>
        /// Binds the action buttons to the commands of the <see cref="TripDetailViewModel"/>.
        /// </summary>
        private void SetButtonBindings()
        {
            // Paths resolve against the current BindingContext, so the commands and their
            // parameters follow whichever TripDetailViewModel is assigned.
            NavigateToButton.SetBinding(Button.CommandProperty, nameof(TripDetailViewModel.NavigateCommand));
            NavigateToButton.SetBinding(Button.CommandParameterProperty, "TripModel.NavigableAddresses");

            NoShowButton.SetBinding(Button.CommandProperty, nameof(TripDetailViewModel.ReportNoShowCommand));
            NoShowButton.SetBinding(Button.CommandParameterProperty, "TripModel.TripStatus");

            CallCustomerButton.SetBinding(Button.CommandProperty, nameof(TripDetailViewModel.CallCustomerCommand));
            CallCustomerButton.SetBinding(Button.CommandParameterProperty, "TripModel.PhoneNumbers");
        }

        #endregion

        #region -- Custom Life Cycle methods --
        private void AddSectionItems()
        {
            // The factory is called once per item of generalInfo's items source, so each item gets
            // its own set of views.
            BindableLayout.SetItemTemplate(this.generalInfo, new DataTemplate(this.LoadDataTemplate));
        }
        #endregion

        #region -- Data templates --
        /// <summary>
        /// Each item is expected to expose Number and Description. The number label comes first,
        /// and the description in brackets follows on the same row.
        /// </summary>
        private object LoadDataTemplate()
        {
            var phoneNumberAndDescriptionStack = new StackLayout
            {
                AutomationId = "phoneNumberAndDescriptionStack",
                Orientation = StackOrientation.Horizontal
            };
            // Stored in the stack's own resources and read back as the binding's StringFormat
            // below. For example, the Description "Home" is shown as "(Home)".
            phoneNumberAndDescriptionStack.Resources.Add("LabelFormat", "({0})");

            var phoneNumberLabel = new Label
            {
                AutomationId = "PhoneNumberLabel",
                Style = (Style)FindStaticResource("TripValueLabel")
            };
            phoneNumberLabel.SetBinding(Label.TextProperty, new Binding("Number"));
            phoneNumberAndDescriptionStack.Children.Add(phoneNumberLabel);

            var phoneNumberDescription = new Label
            {
                AutomationId = "PhoneNumberDescription"
            };
            phoneNumberDescription.SetDynamicResource(Label.FontFamilyProperty, "SourceSansPro-Italic");
            phoneNumberDescription.SetDynamicResource(Label.FontSizeProperty, "TextSizeBody");
            // Visibility is bound to the same Description through the EmptyStringToBoolConverter
            // resource.
            phoneNumberDescription.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("Description", converter: (IValueConverter)FindStaticResource("EmptyStringToBoolConverter")));
            phoneNumberDescription.Style = (Style)FindStaticResource("TripValueLabel");
            phoneNumberDescription.SetBinding(Label.TextProperty,
                new Binding("Description", stringFormat: (string)phoneNumberAndDescriptionStack.Resources["LabelFormat"]));
            phoneNumberDescription.VerticalTextAlignment = TextAlignment.Center;
            phoneNumberAndDescriptionStack.Children.Add(phoneNumberDescription);

            return phoneNumberAndDescriptionStack;
        }

        /// <summary>
        /// Looks in the page's resources first, then in the application's. It returns null when
        /// neither has the key, so the callers' casts yield a null style or converter.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (this.Resources != null && this.Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }
        #endregion
    }
}
