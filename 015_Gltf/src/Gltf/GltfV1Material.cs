/*
 * Declares a glTF material that wraps a source material and is equatable to others, with its glTF
 * textures available by texture type or as a list.
 */
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.Material;
using System;
using System.Collections.Generic;

namespace ElviDex.Public.Gltf
{
    public interface IGltfV1Material : IGltfV1Base, IEquatable<IGltfV1Material>
    {
        IMaterial Material { get; }
        bool HasTexture(TextureType textureType);
        IGltfV1Texture GetTexture(TextureType textureType);
        IEnumerable<IGltfV1Texture> Textures { get; }
    }
}
