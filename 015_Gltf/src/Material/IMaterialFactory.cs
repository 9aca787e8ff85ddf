/*
 * Declares ways to build a material: a default one, one of a given version, or one from a color
 * with optional flat shading, metalness, roughness, transparency and texture uris.
 */
using System.Drawing;

namespace ElviDex.Public.Material
{
    public interface IMaterialFactory
    {
        IMaterial CreateDefault();
        IMaterial Create(MaterialVersion version);
        IMaterial Create(Color color);
        IMaterial Create(Color color, bool flatShading);
        IMaterial Create(Color color, double metalness, double roughness, double transparency, string bitmapTextureUri, string metallicRoughnessTextureUri, bool flatShading);
    }
}
