using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace EllaRen.Common
{
    /// <summary>
    /// An observable collection that can take many items with a single change notification.
    /// </summary>
    public class ObservableRangeCollection<T> : ObservableCollection<T>
    {
        public ObservableRangeCollection()
        {
        }

        public ObservableRangeCollection(IEnumerable<T> collection)
            : base(collection)
        {
        }

        /// <summary>
        /// Adds the items at the end and raises one Reset instead of one Add per item.
        /// </summary>
        public void AddRange(IEnumerable<T> collection)
        {
            CheckReentrancy();

            var added = false;
            foreach (var item in collection)
            {
                Items.Add(item);
                added = true;
            }

            if (!added)
            {
                return;
            }

            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
