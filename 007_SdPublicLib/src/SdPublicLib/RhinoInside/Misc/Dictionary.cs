using System.Collections.Generic;

namespace ElviDex.Public.Utilities
{
  /// <summary>
  /// Dictionary helper methods.
  /// </summary>
  public static class Dictionary
  {
    /// <summary>
    /// Determines whether the specified dictionaries are equal.
    /// </summary>
    /// <typeparam name="TKey">The type of the keys in the dictionaries.</typeparam>
    /// <typeparam name="TValue">The type of the values in the dictionaries.</typeparam>
    /// <param name="dict1">The first dictionary to compare.</param>
    /// <param name="dict2">The second dictionary to compare.</param>
    /// <returns>
    ///   <c>true</c> if both dictionaries contain the same key-value pairs; otherwise, <c>false</c>.
    /// </returns>
    public static bool DictionariesEqualDefault<TKey, TValue>(Dictionary<TKey, TValue> dict1, Dictionary<TKey, TValue> dict2)
    {
      // Same instance, or both null.
      if (dict1 == dict2)
        return true;
      if ((dict1 == null) || (dict2 == null))
        return false;
      // With equal counts, finding every dict1 key in dict2 proves the key sets match, so no
      // reverse pass is needed.
      if (dict1.Count != dict2.Count)
        return false;

      var valueComparer = EqualityComparer<TValue>.Default;
      foreach (var kvp in dict1)
      {
        TValue value;
        // Lookup uses dict2's key comparer.
        if (!dict2.TryGetValue(kvp.Key, out value))
          return false;
        if (!valueComparer.Equals(kvp.Value, value))
          return false;
      }

      return true;
    }

    /// <summary>
    /// Gets the dictionary hash code.
    /// </summary>
    /// <typeparam name="TKey">The type of the keys of the dictionary.</typeparam>
    /// <typeparam name="TValue">The type of the values of the dictionary.</typeparam>
    /// <param name="dict">The dictionary.</param>
    /// <returns>The hash code of the dictionary.</returns>
    public static int DictionaryHashCodeDefault<TKey, TValue>(Dictionary<TKey, TValue> dict)
    {
      int hash = 17;
      // Wraps on overflow instead of throwing if the build checks arithmetic.
      unchecked
      {
        foreach (var kvp in dict)
        {
          int pairHash = 17;
          pairHash = pairHash * 23 + kvp.Key.GetHashCode();
          pairHash = pairHash * 23 + kvp.Value.GetHashCode();
          // Summing the pair hashes makes the result independent of enumeration order, so two
          // dictionaries with the same pairs hash alike, matching DictionariesEqualDefault.
          hash += pairHash;
        }
      }

      return hash;
    }
  }
}
