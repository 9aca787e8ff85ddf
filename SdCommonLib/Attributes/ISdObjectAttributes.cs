namespace ElviDex.Common.Attributes
{
    /// <summary>
    /// Attributes of an object, with values of any type.
    /// </summary>
    public interface ISdObjectAttributes : ISdObjectAttributesGeneric<object>
    {
    }
}
