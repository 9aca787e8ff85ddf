/*
 * Keeps object attributes in a dictionary the instance owns. The constructor copies any given
 * dictionary, so later changes to the caller's dictionary don't show here. Values are read back by
 * type, cloned, and described as short text.
 */
namespace ElviDex.Common.Attributes
{
    /// <summary>
    /// Implementation of <see cref="ISdObjectAttributesGeneric{TData}"/>
    /// </summary>
    public class SdObjectAttributesGeneric<TData> : ISdObjectAttributesGeneric<TData>
    {
        public SdObjectAttributesGeneric() : this(null) { }

        public SdObjectAttributesGeneric(IDictionary<string, TData> userDictionary)
        {
            UserDictionary = userDictionary != null ? new Dictionary<string, TData>(userDictionary) : new Dictionary<string, TData>();
        }

        public IDictionary<string, TData> UserDictionary { get; }

        public int Count => UserDictionary.Count;

        public bool ContainsKey(string key)
        {
            return UserDictionary.ContainsKey(key);
        }

        public bool TryGetValue<T>(string key, out T value)
        {
            // A null key returns false without reaching the dictionary. A value of another type,
            // or a null value, also returns false, because null never passes the type test.
            if (key != null && UserDictionary.TryGetValue(key, out var data) && data is T typed)
            {
                value = typed;
                return true;
            }
            value = default;
            return false;
        }

        public ISdObjectAttributesGeneric<TData> ShallowClone()
        {
            // The clone gets its own dictionary, but the values themselves are shared.
            return new SdObjectAttributesGeneric<TData>(UserDictionary);
        }

        public IDictionary<string, object> ToDictionary()
        {
            return UserDictionary.ToDictionary(p => p.Key, p => (object)p.Value);
        }

        public string GetDescription(int maxEntries, int maxLength)
        {
            var entries = UserDictionary.Take(maxEntries).Select(p =>
            {
                var entry = $"{p.Key}: {p.Value}";
                // With maxLength 5, the entry "Layer: Walls" becomes "Layer...". The ellipsis
                // comes on top of the limit.
                return entry.Length > maxLength ? entry.Substring(0, maxLength) + "..." : entry;
            }).ToList();
            // The total is added only when entries were left out. For example, 12 attributes with
            // maxEntries 10 give ten entries and "... (12 attributes)".
            if (Count > maxEntries)
            {
                entries.Add($"... ({Count} attributes)");
            }
            return string.Join(", ", entries);
        }

        public string AppendDescription(string description)
        {
            return Count == 0 ? description : $"{description} [{GetDescription(10, 75)}]";
        }
    }

    /// <summary>
    /// Implementation of <see cref="ISdObjectAttributes"/>
    /// </summary>
    public class SdObjectAttributes : SdObjectAttributesGeneric<object>, ISdObjectAttributes
    {
        public SdObjectAttributes() : base() { }
        public SdObjectAttributes(IDictionary<string, object> userDictionary) : base(userDictionary) { }
    }
}
