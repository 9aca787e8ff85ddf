/*
 * Declares a glTF texture that is equatable to others and refers to one image.
 */
using System;

namespace ElviDex.Public.Gltf
{
    public interface IGltfV1Texture : IGltfV1Base, IEquatable<IGltfV1Texture>
    {
        IGltfV1Image Image { get; }
    }
}
