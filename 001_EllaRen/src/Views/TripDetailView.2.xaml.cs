using EllaRen.Models;
using EllaRen.ViewModels;
using MDTWeb.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using EllaRen.Views.Custom;
using CabMan.Mobile.Core.Services;
using MDTWeb.Models.PhoneNumbers;
using EllaRen.ViewModels.Base;
using Xamarin.Essentials;

namespace EllaRen.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TripDetailView : BaseContentPage, ICustomLeftBarItem
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="TripDetailView"/> class.
        /// </summary>
        public TripDetailView()
        {
            InitializeComponent();
            // The buttons are created by InitializeComponent, so bindings can only be set after
            // it; before that the button fields are null.
            SetButtonBindings();
        }

        #endregion

        #region Bindings

        /// <summary>
        /// Binds the action buttons to the commands of the <see cref="TripDetailViewModel"/>.
        /// </summary>
        private void SetButtonBindings()
        {
            NavigateToButton.SetBinding(Button.CommandProperty, nameof(TripDetailViewModel.NavigateCommand));
            // This path is a plain string resolved against the BindingContext at runtime, so
            // renaming TripModel or its properties breaks the parameter without a compile error,
            // unlike the nameof command paths.
            NavigateToButton.SetBinding(Button.CommandParameterProperty, "TripModel.NavigableAddresses");

            NoShowButton.SetBinding(Button.CommandProperty, nameof(TripDetailViewModel.ReportNoShowCommand));
            // The no-show command receives the current trip status as its parameter.
            NoShowButton.SetBinding(Button.CommandParameterProperty, "TripModel.TripStatus");

            CallCustomerButton.SetBinding(Button.CommandProperty, nameof(TripDetailViewModel.CallCustomerCommand));
            CallCustomerButton.SetBinding(Button.CommandParameterProperty, "TripModel.PhoneNumbers");
        }

        #endregion
    }
}
