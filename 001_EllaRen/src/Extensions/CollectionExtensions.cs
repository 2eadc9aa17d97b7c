using System.Collections.Generic;

namespace EllaRen.Extensions
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// Adds the items one by one, in order, so an observable collection raises one change per
        /// item.
        /// </summary>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }
    }
}
