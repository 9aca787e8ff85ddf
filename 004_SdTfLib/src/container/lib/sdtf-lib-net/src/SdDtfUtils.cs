using System.Collections.Generic;

namespace ElviDex.Public.SdDtf
{
    public static class Utils
    {
        /// <summary>
        /// Fast search for the index of an element in a list.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="source">The list.</param>
        /// <param name="value">The element to look for.</param>
        /// <returns>-1 if not in the list. Otherwise the index of the first occurrence of the element in the list.</returns>
        public static int IndexOf<T>(this IEnumerable<T> source, T value)
        {
            int index = 0;
            var comparer = EqualityComparer<T>.Default;
            foreach (T item in source)
            {
                if (comparer.Equals(item, value)) return index;
                index++;
            }
            return -1;
        }
    }
}
