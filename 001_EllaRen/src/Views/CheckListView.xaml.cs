/*
 * Code-behind for a checklist page: it gives the custom left bar a back-arrow icon and, while the
 * carousel scrolls, focuses the entry of a numeric item that lacks its required value.
 */
using System.Linq;
using EllaRen.Converters;
using EllaRen.Models.Chat.CheckList;
using EllaRen.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using EllaRen.Views.Custom;
using EllaRen.Views.Templates.CheckListTemplates;

namespace EllaRen.Views
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class CheckListView : ContentPage, ICustomLeftBarItem
  {
    public CheckListView()
    {
      InitializeComponent();
    }

    string ICustomLeftBarItem.Icon => "arrow_back.png";

    private void CheckListCarousel_Scrolled(object sender, ItemsViewScrolledEventArgs e)
    {
      // A null VisibleViews makes this comparison false, so nothing happens.
      if (CheckListCarousel.VisibleViews?.Count > 1)
      {
        // The cast yields null for templates of other types.
        var lastView = CheckListCarousel.VisibleViews.Last() as NumericAnswerTemplate;
        if (lastView is not null)
        {
          var numericModel = lastView.BindingContext as NumericCheckListItemModel;
          if (numericModel is not null && !numericModel.HasRequiredValue)
          {
            lastView.FocusEntry();
          }
        }
      }
    }
  }
}
