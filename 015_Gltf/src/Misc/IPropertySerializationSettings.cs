using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.Public.Misc
{
    /// <summary>
    /// How property values are written for a target store (e.g. the number range of DynamoDB).
    /// </summary>
    public interface IPropertySerializationSettings
    {
        JsonSerializerSettings JsonSerializerSettings { get; }
        double ClampDouble(double d);

        /// <summary>
        /// Removes from a JSON value what the target store does not accept.
        /// </summary>
        void Filter(JToken token);
    }
}
