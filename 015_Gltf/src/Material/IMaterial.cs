using ElviDex.Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ElviDex.Public.Material
{
    public interface IMaterial : IEquatable<IMaterial>
    {
        string Name { get; set; }
        MaterialVersion Version { get; }
        int Type { get; }
        int TypeFamily { get; }
        int TypeKind { get; }

        /// <summary>
        /// This should correspond to the Base color in the pbr glTF material or the color in a elvidex material v1
        /// </summary>
        Color Color { get; set; }

        IEnumerable<ITexture> Textures { get; }
        ITexture GetTexture(TextureType type);
        bool HasTexture(TextureType type);

        /// <summary>
        /// This should correspond to the metallicFactor in a pbr glTF material
        /// </summary>
        double Metalness { get; }
        bool SetMetalness(double metalness);
        /// <summary>
        /// This should correspond to the roughnessFactor in a pbr glTF material
        /// </summary>
        double Roughness { get; }
        bool SetRoughness(double roughness);
        /// <summary>
        /// This should correspond to the transparency in a pbr glTF material, or the transparency channel in a elvidex material v1
        /// </summary>
        double Transparency { get; }
        MaterialAlphaMode AlphaMode { get; set; }
        double AlphaCutoff { get; }
        bool SetAlphaCutoff(double alphacutoff);

        /// <summary>
        /// This should correspond to the emissiveFactor in a pbr glTF material, or to the emission channel in a elvidex material v1
        /// </summary>
        Color Emissive { get; set; }

        bool FlatShading { get; }
        bool DoubleSided { get; set; }

        bool IsPhongMaterial { get; }
        /// <summary>
        /// Converted ambient color from the color Ambient Base (v2) or ambientColor (v1)
        /// </summary>
        Color PhongAmbient { get; }
        /// <summary>
        /// If a elvidex material color is specified, this will return the elvidex material color;
        /// otherwise the old diffuse color (a.k.a. ColorDiffuse (v2) or diffuseColor (v1))
        /// </summary>
        Color PhongDiffuse { get; }
        /// <summary>
        /// Converted emission color from the color Emission Base (v2) or emissionColor (v1)
        /// </summary>
        Color PhongEmission { get; }
        /// <summary>
        /// Converted specular color from the color specularReflectivityBase (v1) or color ReflectivityBase (v2) parameter.
        /// </summary>
        Color PhongSpecular { get; }
        /// <summary>
        /// Converted shininess from the shininess parameter (v1) or glossness (v2)
        /// </summary>
        double PhongShininess { get; }

        IMaterial DeepClone();

        void SetTexture(TextureType type, Bitmap bitmap);
        bool SetTexture(TextureType type, string uri, bool expectAbsoluteUri = false);
        void LoadFromElviDexJObject(JObject jObject);
        JObject ToElviDexJObject(bool viewer2compat);
    }
}
