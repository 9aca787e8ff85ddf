using ElviDex.Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace ElviDex.Public.Gltf
{
    public interface IGltfPropertyId
    {
        /// Property value. Do not set, use Override instead.
        dynamic Value { get; }
        int Serial { set; }
        dynamic VersionSpecificRepresentation(bool glTFv1 = true);
        void Override(dynamic value);
    }

    public interface IGltfV1Extension
    {
        string Name { get; }
        bool Required { get; }
    }

    public interface IGltfV1Base
    {
        IGltfPropertyId Id { get; }

        JObject ToJObject(bool glTFv1 = true);

        /// Extensions
        IEnumerable<IGltfV1Extension> Extensions { get; }
    }
}
