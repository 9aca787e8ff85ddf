/*
 * Attributes of a component: data items by string key, countable, enumerable and convertible to a
 * dictionary.
 */
using System;
using System.Collections.Generic;

namespace ElviDex.Public.SdDtf
{
  public interface ISdDtfAttributes : ISdDtfBase, IEnumerable<KeyValuePair<string, ISdDtfDataItem>>, IEquatable<ISdDtfAttributes>
  {
    int Count { get; }
    IEnumerable<ISdDtfDataItem> Items { get; }
    IDictionary<string, object> ToDictionary();
    bool TryGetValue(string key, out ISdDtfDataItem value);
  }
}
