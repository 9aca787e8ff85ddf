/*
 * Adds an IndexOf extension that returns the zero-based position of the first item equal to value
 * under default equality, or -1.
 */
using System.Collections.Generic;

namespace ElviDex.Public
{
  public static class Utils
  {
    public static int IndexOf<T>(this IEnumerable<T> source, T value)
    {
      int idx = 0;
      var comparer = EqualityComparer<T>.Default;
      foreach (T item in source)
      {
        if (comparer.Equals(item, value)) return idx;
        idx++;
      }
      return -1;
    }
  }
}
