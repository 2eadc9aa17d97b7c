using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace EllaRen.Models
{
    /// <summary>
    /// The trips list: trips with the same combination number share one group, every trip
    /// without one has a group of its own. Trips within a group and the groups themselves are
    /// kept in TripModel's order (pending first, then by pick-up time); a group ranks by its
    /// first trip.
    /// </summary>
    public class TripGroupList : ObservableCollection<TripGroupModel>
    {
        /// <summary>
        /// Every trip of every group, in list order, that is of type T.
        /// </summary>
        public IEnumerable<T> GetAllOfType<T>() where T : TripModel
        {
            return this.SelectMany(group => group).OfType<T>();
        }

        public bool Contains(TripModel trip)
        {
            return FindGroup(trip) != null;
        }

        /// <summary>
        /// Adds the trip to the group of its combination number, or as a new group, at its place
        /// in the order.
        /// </summary>
        public void Add(TripModel trip)
        {
            var group = trip.CombinationNumber.HasValue
                ? this.FirstOrDefault(it => it.CombinationNumber == trip.CombinationNumber)
                : null;

            if (group == null)
            {
                group = new TripGroupModel(trip);
                Insert(InsertIndex(this, group), group);
            }
            else
            {
                group.Insert(InsertIndex(group, trip), trip);
                MoveToPlace(group);
            }

            group.UpdateDisplay();
        }

        /// <summary>
        /// Replaces the trip with the same TripId by the given one, which may have another status,
        /// type or combination number.
        /// </summary>
        public void Update(TripModel trip)
        {
            Remove(trip);
            Add(trip);
        }

        /// <summary>
        /// Removes the trip with the same TripId; a group left empty is removed as well.
        /// </summary>
        public bool Remove(TripModel trip)
        {
            var group = FindGroup(trip);
            if (group == null)
            {
                return false;
            }

            group.Remove(trip);
            if (group.Count == 0)
            {
                Remove(group);
            }
            else
            {
                group.UpdateDisplay();
                MoveToPlace(group);
            }

            return true;
        }

        /// <summary>
        /// Puts the trips of every group, and then the groups, back in order.
        /// </summary>
        public void SortAll()
        {
            foreach (var group in this)
            {
                Sort(group);
                group.UpdateDisplay();
            }

            Sort(this);
        }

        private TripGroupModel FindGroup(TripModel trip)
        {
            return this.FirstOrDefault(group => group.Contains(trip));
        }

        private void MoveToPlace(TripGroupModel group)
        {
            var oldIndex = IndexOf(group);
            var others = this.Where(it => it != group).ToList();
            var newIndex = others.TakeWhile(it => it.CompareTo(group) <= 0).Count();
            if (oldIndex != newIndex)
            {
                Move(oldIndex, newIndex);
            }
        }

        /// <summary>
        /// After the last item that does not rank after the new one, so equal items keep their
        /// order of arrival.
        /// </summary>
        private static int InsertIndex<T>(IList<T> list, T item) where T : System.IComparable<T>
        {
            var index = list.Count;
            while (index > 0 && list[index - 1].CompareTo(item) > 0)
            {
                index--;
            }
            return index;
        }

        /// <summary>
        /// Stable sort by moving items, so bound views see moves rather than a reset.
        /// </summary>
        private static void Sort<T>(ObservableCollection<T> collection) where T : System.IComparable<T>
        {
            var sorted = collection.Select((item, index) => new { item, index })
                .OrderBy(it => it.item, Comparer<T>.Create((a, b) => a.CompareTo(b)))
                .ThenBy(it => it.index)
                .Select(it => it.item)
                .ToList();

            for (var i = 0; i < sorted.Count; i++)
            {
                var oldIndex = collection.IndexOf(sorted[i]);
                if (oldIndex != i)
                {
                    collection.Move(oldIndex, i);
                }
            }
        }
    }
}
