/*
 * Declares a glTF image that is equatable to other images and is located by uri or by buffer view,
 * with a MIME type.
 */
using System;

namespace ElviDex.Public.Gltf
{
    public interface IGltfV1Image : IGltfV1Base, IEquatable<IGltfV1Image>
    {
        string Uri { get; }
        string MimeType { get; }
        IGltfV1BufferView BufferView { get; }
    }
}
