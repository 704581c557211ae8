/*
 * Cuts a list into consecutive chunks of at most a given size, built lazily as the caller
 * enumerates them.
 */
using System;
using System.Collections.Generic;

namespace PELDEBEX.Utils.Common
{
    public static class CollectionExtensions
    {
        /// <summary>The list in consecutive parts of at most <paramref name="size"/> items (e.g. for SQL IN lists).</summary>
        public static IEnumerable<IList<T>> Split<T>(this IList<T> list, int size)
        {
            // As this is an iterator, these checks throw only when enumeration starts, not when
            // Split is called.
            if (list == null)
            {
                throw new ArgumentNullException(nameof(list));
            }

            if (size <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(size));
            }

            // For example, 5 items with size 2 give [0,1], [2,3] and [4]; an empty list yields no
            // part.
            for (int start = 0; start < list.Count; start += size)
            {
                var part = new List<T>(Math.Min(size, list.Count - start));
                for (int i = start; i < start + size && i < list.Count; i++)
                {
                    part.Add(list[i]);
                }

                yield return part;
            }
        }
    }
}
