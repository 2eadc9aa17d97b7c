/*
 * CollectionView that passes a last visible item index to a bindable command whenever
 * ScrollWithGroups is called.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace EllaRen.Views.Custom
{
    public class CustomCollectionView : CollectionView
    {
        public static readonly BindableProperty ScrolledWithGroupsProperty =
            BindableProperty.Create(
                nameof(ScrolledWithGroups),
                typeof(ICommand),
                defaultBindingMode: BindingMode.OneWay,
                declaringType: typeof(CustomCollectionView));

        public ICommand ScrolledWithGroups
        {
            get => (ICommand)GetValue(ScrolledWithGroupsProperty);
            set => SetValue(ScrolledWithGroupsProperty, value);
        }

        /// <summary>
        /// Does nothing when no command is bound or when CanExecute rejects the index; otherwise
        /// the same index goes to Execute.
        /// </summary>
        public void ScrollWithGroups(int lastVisibleItemIndex)
        {
            if (ScrolledWithGroups == null)
                return;

            if (ScrolledWithGroups.CanExecute(lastVisibleItemIndex))
                ScrolledWithGroups.Execute(lastVisibleItemIndex);
        }
    }
}
