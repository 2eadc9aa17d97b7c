/*
 * Code-behind for a chat item holding driver action buttons; before each measure it rounds the
 * bottom corners of the last child in DriverActionsStack.
 */
using System.Linq;
using Xamarin.Forms.Xaml;
using PancakeView = Xamarin.Forms.PancakeView.PancakeView;

namespace EllaRen.Views.Templates.ChatTemplates
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DriverMessageTemplate : BaseCollectionViewItemTemplate
	{
		public DriverMessageTemplate()
		{
			InitializeComponent();
		}

		protected override Xamarin.Forms.SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
		{
			var lastButton = DriverActionsStack.Children.LastOrDefault();

			if (lastButton != null)
			{
				// A last child of any other type is skipped; other children are never touched
				// here.
				var castedLastButton = lastButton as PancakeView;
				if (castedLastButton != null)
				{
					// The order is top-left, top-right, bottom-left, bottom-right, so only the
					// bottom two corners get radius 10.
					castedLastButton.CornerRadius = new Xamarin.Forms.CornerRadius(0, 0, 10, 10);
				}
			}

			return base.OnMeasure(widthConstraint, heightConstraint);
		}
		protected override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
		}
	}
}
