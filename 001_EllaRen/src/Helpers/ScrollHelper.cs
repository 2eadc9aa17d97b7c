using System.Collections;
using System.Collections.Specialized;
using System.Timers;
using Xamarin.Forms;

namespace EllaRen.Helpers
{
    /// <summary>
    /// Raises ReadyToScroll once the items of an items view have stopped changing for the given
    /// number of milliseconds. Changes inside the items (a group's messages) count too.
    /// </summary>
    public class ScrollHelper
    {
        private readonly Timer timer;

        public event ElapsedEventHandler ReadyToScroll;

        public ScrollHelper(ItemsView itemsView, int delay)
        {
            timer = new Timer(delay) { AutoReset = false };
            timer.Elapsed += (sender, e) => ReadyToScroll?.Invoke(sender, e);

            itemsView.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == ItemsView.ItemsSourceProperty.PropertyName)
                {
                    Watch(itemsView.ItemsSource);
                    Restart();
                }
            };
            Watch(itemsView.ItemsSource);
        }

        /// <summary>
        /// Watches an observable collection and, inside it, every item that is one too.
        /// </summary>
        private void Watch(object items)
        {
            if (items is INotifyCollectionChanged observable)
            {
                observable.CollectionChanged += Items_CollectionChanged;
                foreach (var item in (IEnumerable)items)
                {
                    Watch(item);
                }
            }
        }

        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (var item in e.NewItems)
                {
                    Watch(item);
                }
            }
            Restart();
        }

        private void Restart()
        {
            timer.Stop();
            timer.Start();
        }
    }
}
