using EllaRen.Common;
using EllaRen.Common.Constants;
using EllaRen.Models;
using EllaRen.Models.Domain.State;
using EllaRen.Views.Custom;
using EllaRen.Views.Partials.SectionItems;

using MDTWeb.Converter;
using Model = MDTWeb.Models.Order.BaseModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup.Extensions;
using MDTWeb.Constants;
using EllaRen.Common.Helpers;
using MDTWeb.Models.Order;

namespace EllaRen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TripDetailView : BaseContentPage, ICustomLeftBarItem
    {
        #region -- Xamarin Life Cycle methods --
        public TripDetailView ()
		{
			InitializeComponent ();
            AddSectionItems();

            // Dispatch right 2 without user interaction clears the binding context, so the bound
            // views show no trip data.
            if (AppSingletonHelper.CurrentUser != null && !IsUserInteractionEnabled)
            {
                if (AppSingletonHelper.CurrentUser.AccessRight.DispatchID == 2)
                {
                    this.BindingContext = null;
                }
            }

            // Dispatch right 2 with user interaction gets a back button; every other case,
            // including no current user, gets the car menu button.
            if(AppSingletonHelper.CurrentUser != null && AppSingletonHelper.CurrentUser.AccessRight.DispatchID == 2 && IsUserInteractionEnabled)
            {
                this.leftBarItem = ImageConstants.BackLeftBarItem;
            }
            else
            {
                this.leftBarItem = ImageConstants.CarMenuButton;
            }
        }
        #endregion
        #region ICustomizableTabbedPage
        public event UpdateCoreImageHandler UpdateCoreImage;
        #endregion
        #region -- ICustomLeftBarItem implementation --
        public event RightButtonHandler LeftBarButtonClicked;
        #endregion

        #region -- Custom Life Cycle methods --
        private void AddSectionItems()
        {
            // The template is a delegate, so a new stack is built for each item.
            this.generalInfo.DataTemplate = this.LoadDataTemplate;
        }
        #endregion

        #region -- Data templates --
        private object LoadDataTemplate()
        {
            var phoneNumberAndDescriptionStack = new StackLayout
            {
                AutomationId = "phoneNumberAndDescriptionStack",
                Orientation = StackOrientation.Horizontal
            };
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
            // The description label is hidden when the converter reports an empty description, so
            // no bare "()" is shown.
            phoneNumberDescription.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("Description", converter: (IValueConverter)FindStaticResource("EmptyStringToBoolConverter")));
            // Setting Style after the per-property resources does not override them: values set
            // locally or by dynamic resource take precedence over style setters, so the italic
            // font and body size survive.
            phoneNumberDescription.Style = (Style)FindStaticResource("TripValueLabel");
            // The format string comes from the stack's own resources, so "(...)" wraps the
            // description; "Home" shows as "(Home)".
            phoneNumberDescription.SetBinding(Label.TextProperty,
                new Binding("Description", stringFormat: (string)phoneNumberAndDescriptionStack.Resources["LabelFormat"]));
            phoneNumberDescription.VerticalTextAlignment = TextAlignment.Center;
            phoneNumberAndDescriptionStack.Children.Add(phoneNumberDescription);

            return phoneNumberAndDescriptionStack;
        }

        /// <summary>
        /// Looks up the page's resources first, then the application's. Returns null when neither
        /// has the key, so the casts at the call sites yield a null Style or converter rather than
        /// throwing.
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
