/*
 * Declares a texture of a given type that is equatable to others and backed by a uri or a bitmap,
 * with validity flags for each and a deep clone.
 */
using System;
using System.Drawing;

namespace ElviDex.Public.Material
{
    public interface ITexture : IEquatable<ITexture>
    {
        TextureType Type { get; }
        Uri Uri { get; }
        bool HasValidUri { get; }
        bool HasAbsoluteUri { get; }
        bool HasValidBitmap { get; }
        string Id { get; }
        Bitmap Bitmap { get; }

        ITexture DeepClone();

        object GetUriOrBitmap();
    }
}
