/*
 * Creates materials by passing each set of arguments straight to the matching Material
 * constructor, without checking them.
 */
using System.Drawing;

namespace ElviDex.Public.Material
{
    public class MaterialFactory : IMaterialFactory
    {
        public IMaterial CreateDefault()
        {
            return new Material();
        }

        public IMaterial Create(MaterialVersion version)
        {
            return new Material(version);
        }

        public IMaterial Create(Color color)
        {
            return new Material(color);
        }

        public IMaterial Create(Color color, bool flatShading)
        {
            return new Material(color, flatShading);
        }

        /// <summary>
        /// Arguments go through in the same order. Any range rules for metalness, roughness or
        /// transparency are left to the Material constructor.
        /// </summary>
        public IMaterial Create(Color color, double metalness, double roughness, double transparency, string bitmapTextureUri, string metallicRoughnessTextureUri, bool flatShading)
        {
            return new Material(color, metalness, roughness, transparency, bitmapTextureUri, metallicRoughnessTextureUri, flatShading);
        }
    }
}
