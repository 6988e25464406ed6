/*
 * Adds an item only if no existing element Equals it, scanning the whole list on each add.
 */
using System.Collections.Generic;
using System.Linq;

namespace GarleRex.Helpers
{
    public static class ListHelper
    {
        public static void AddIfNotExists<T>(this IList<T> self, T item)
        {
            if (!self.Any(c => c.Equals(item)))
            {
                self.Add(item);
            }
        }
    }
}
