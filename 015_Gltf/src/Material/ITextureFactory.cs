/*
 * Declares creating a texture of a given type from either a bitmap or a uri string.
 */
using System.Drawing;

namespace ElviDex.Public.Material
{
    public interface ITextureFactory
    {
        ITexture Create(Bitmap bitmap, TextureType type);
        ITexture Create(string uri, TextureType type);
    }
}
