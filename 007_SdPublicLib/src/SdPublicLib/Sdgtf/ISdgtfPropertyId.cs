namespace ElviDex.Public.Sdgtf
{
    /// <summary>
    /// The ID of an enumerable property: its type and serial number concatenated with underscore.
    /// </summary>
    public interface ISdgtfPropertyId
    {
        /// <summary>
        /// The ID as written to the JSON part.
        /// </summary>
        object Value { get; }

        /// <summary>
        /// The serial number, set when the asset is written.
        /// </summary>
        int Serial { set; }
    }

    /// <summary>
    /// A property of an sdgTF asset that is numbered when the asset is written.
    /// </summary>
    public interface ISdgtfEnumerableProperty
    {
        ISdgtfPropertyId Id { get; }
    }
}
