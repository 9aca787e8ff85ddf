/*
 * A keyed collection of data items attached to sdTF content. Items come either from a dictionary,
 * skipping entries that are not data items, or from a JSON object, where each member that is
 * itself an object is built by the context's component factory. Serialization writes each item's
 * JSON under its key. Equality compares the counts, then the keys and items pair by pair.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Writer;

namespace ElviDex.Public.SdDtf
{
  public partial class SdDtfAttributes : ISdDtfAttributes
  {
    IDictionary<string, ISdDtfDataItem> _innerDictionary;

    /// <summary>
    /// Count and Items tolerate a missing inner dictionary. Items returns a new list, so changing
    /// that list does not change the attributes.
    /// </summary>
    public int Count => _innerDictionary?.Count ?? 0;

    public IEnumerable<ISdDtfDataItem> Items =>
      _innerDictionary?.Values?.ToList() ?? new List<ISdDtfDataItem>();

    public ISdDtfPropertyId PropertyId { get; private set; }

    public SdDtfAttributes(JObject o, ISdDtfDeserializationContext context) : this()
    {
      LoadFromJObject(o, context);
    }
    public SdDtfAttributes()
    {
      _innerDictionary = new Dictionary<string, ISdDtfDataItem>();
      InitializePropertyId();
    }
    private void InitializePropertyId()
    {
      PropertyId = new SdDtfPropertyId("attribute");
    }
    public SdDtfAttributes(IDictionary<string,object> dict) : this()
    {
      foreach (var pair in dict)
      {
        // Values that are not ISdDtfDataItem are dropped without error.
        if (!(pair.Value is ISdDtfDataItem _item)) continue;
        
        _innerDictionary.Add(pair.Key, _item);
      }
    }
    public JToken GetJson(ISdDtfSerializationContext serializationContext)
    {
      var dictionary = new Dictionary<string, JToken>();
      foreach (var pair in this._innerDictionary)
      {
        var key = pair.Key;
        var jToken = pair.Value.GetJson(serializationContext);
        dictionary.Add(key, jToken);
      }
      return JObject.FromObject(
        dictionary,
        new JsonSerializer()
        {
          NullValueHandling = NullValueHandling.Ignore
        }
      );
    }
    public IEnumerator<KeyValuePair<string, ISdDtfDataItem>> GetEnumerator()
    {
      return _innerDictionary.GetEnumerator();
    }
    IEnumerator IEnumerable.GetEnumerator()
    {
      return _innerDictionary.GetEnumerator();
    }
    /// <summary>
    /// The comparison depends on order: the same pairs enumerated in a different order compare
    /// unequal. ElementAt walks the enumerator from the start on every step, so the loop costs grow
    /// with the square of Count.
    /// </summary>
    public bool Equals(ISdDtfAttributes other)
    {
      if (Count != other.Count)
        return false;
      for (var i = 0; i < Count; ++i)
      {
        var item1 = this.ElementAt(i);
        var item2 = other.ElementAt(i);
        if (!item1.Key.Equals(item2.Key))
          return false;
        if (!item1.Value.Equals(item2.Value))
          return false;
      }
      return true;
    }
    public override bool Equals(object other)
    {
      return other is ISdDtfAttributes _other && Equals(_other);
    }
    public override int GetHashCode()
    {
      int hash = 13;
      foreach (var pair in _innerDictionary)
      {
        hash = (hash * 7) + pair.Key?.GetHashCode() ?? 0;
        hash = (hash * 7) + pair.Value?.GetHashCode() ?? 0;
      }
      return hash;
    }
    /// <summary>
    /// Each item is unwrapped to its Value, so the result holds raw values, not data items.
    /// </summary>
    public IDictionary<string, object> ToDictionary()
    {
      return _innerDictionary.ToDictionary(p => p.Key, p => (object)p.Value.Value);
    }
    public ISdDtfBase LoadFromJObject(JObject content, ISdDtfDeserializationContext context)
    {
      foreach (var pair in content)
      {
        // Members whose value is not a JSON object are skipped. The indexer replaces any item
        // already held under the same key.
        if (pair.Value is JObject item)
          _innerDictionary[pair.Key] = context.ComponentFactory.CreateDataItem(item, context);
      }
      return this;
    }
    public bool TryGetValue(string key, out ISdDtfDataItem value)
    {
      if (this._innerDictionary.ContainsKey(key))
      {
        value = _innerDictionary[key];
        return true;
      }
      else
      {
        value = null;
        return false;
      }
    }
  }
}
