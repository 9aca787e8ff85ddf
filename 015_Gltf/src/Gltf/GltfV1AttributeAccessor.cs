/*
 * Extends an accessor with the vertex attribute it feeds, whose name is looked up under the given
 * builder options.
 */
namespace ElviDex.Public.Gltf
{
    public interface IGltfV1AttributeAccessor : IGltfV1Accessor
    {
        GltfAccessorAttributeType AttributeType { get; }

        string GetAttributeTypeName(IGltfBuilderOptions options);
    }
}
