using ElviDex.Public.Misc;

namespace ElviDex.Public.Rhino.Misc
{
    /// <summary>
    /// <see cref="ISerializationUtilities"/> that also (de)serializes Rhino geometry types.
    /// </summary>
    public interface IRhSerializationUtilities : ISerializationUtilities
    {
    }
}
