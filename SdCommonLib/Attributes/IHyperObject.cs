namespace ElviDex.Common.Attributes
{
    /// <summary>
    /// A value together with its attributes.
    /// </summary>
    public interface IHyperObject
    {
        object Value { get; }
        ISdObjectAttributes Attributes { get; }
    }
}
