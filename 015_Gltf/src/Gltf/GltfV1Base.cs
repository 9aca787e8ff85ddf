/*
 * Declares what every glTF object shares: an id, conversion to a JSON object under builder
 * options, and a list of extensions, each with a name and a required flag. The id's Serial can
 * only be set, and its representation also depends on builder options.
 */
using ElviDex.Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace ElviDex.Public.Gltf
{
    public interface IGltfPropertyId
    {
        /// Property value. Do not set, use Override instead.
        object Value { get; }
        int Serial { set; }
        object VersionSpecificRepresentation(IGltfBuilderOptions options);
        void Override(object value);
    }

    public interface IGltfV1Extension
    {
        string Name { get; }
        bool Required { get; }
    }

    public interface IGltfV1Base
    {
        IGltfPropertyId Id { get; }

        JObject ToJObject(IGltfBuilderOptions options);

        /// Extensions
        IEnumerable<IGltfV1Extension> Extensions { get; }
    }
}
