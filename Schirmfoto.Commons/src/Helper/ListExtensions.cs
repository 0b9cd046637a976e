/*
 * Finds the neighbour of a given element in an IList<T>, or returns a caller-supplied default when
 * there is none. ValueConverterGroup uses it to find the converter after or before the current
 * one. NextOrDefault locates the first occurrence and PreviousOrDefault the last, through the
 * LastIndexOf helper below.
 */
using System.Collections.Generic;

namespace Schirmfoto.Commons.Helper
{
    public static class ListExtensions
    {
        public static T NextOrDefault<T>(this IList<T> list, T current, T defaultValue = default)
        {
            var index = list.IndexOf(current);

            if (index < 0)
            {
                return defaultValue;
            }

            // The last element has no successor: for [a, b, c], current c gives the default and
            // current b gives c.
            if (index >= list.Count - 1)
            {
                return defaultValue;
            }

            return list[index + 1];
        }

        public static T PreviousOrDefault<T>(this IList<T> list, T current, T defaultValue = default)
        {
            // Uses the last match, so for [a, b, a] with current a this returns b, and
            // NextOrDefault, starting from the first a, also returns b.
            var index = list.LastIndexOf(current);

            if (index < 0)
            {
                return defaultValue;
            }

            if (index <= 0)
            {
                return defaultValue;
            }

            return list[index - 1];
        }

        public static int LastIndexOf<T>(this IList<T> list, T item)
        {
            // Lists other than List<T> are scanned from the end, comparing with the default
            // equality comparer as List<T> does, so null elements and items compare too.
            if (list is List<T> lst)
            {
                return lst.LastIndexOf(item);
            }

            var count = list.Count;
            for (var i = count - 1; i >= 0; --i)
            {
                if (EqualityComparer<T>.Default.Equals(list[i], item))
                {
                    return i;
                }
            }

            return -1;
        }
    }
}
