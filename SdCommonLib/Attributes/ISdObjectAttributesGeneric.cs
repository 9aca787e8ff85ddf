namespace ElviDex.Common.Attributes
{
    /// <summary>
    /// Attributes of an object: a dictionary of named values.
    /// </summary>
    public interface ISdObjectAttributesGeneric<TData>
    {
        IDictionary<string, TData> UserDictionary { get; }
        int Count { get; }
        bool ContainsKey(string key);

        /// <summary>
        /// Gets the value of a key if there is one of the type asked for.
        /// </summary>
        bool TryGetValue<T>(string key, out T value);

        ISdObjectAttributesGeneric<TData> ShallowClone();
        IDictionary<string, object> ToDictionary();

        /// <summary>
        /// Describes at most <paramref name="maxEntries"/> attributes, each cut to <paramref name="maxLength"/> characters.
        /// </summary>
        string GetDescription(int maxEntries, int maxLength);

        /// <summary>
        /// Appends the description of the attributes to the description of the object they belong to.
        /// </summary>
        string AppendDescription(string description);
    }
}
