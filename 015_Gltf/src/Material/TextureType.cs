/*
 * Lists texture slots, followed by aliases that equal a base slot, so Bitmap, BaseColor and
 * DiffuseColor all compare equal to Color. Because values repeat, ToString on an aliased value may
 * print any of the names that share it.
 */
namespace ElviDex.Public.Material
{
    public enum TextureType
    {
        Unknown,
        Color,
        Metalness,
        Roughness,
        Bump,
        Normal,
        Transparency,
        Environment,
        Emissive,

        // the names the implementation (Material) and the callers use for the same textures
        Bitmap = Color,
        BaseColor = Color,
        BASECOLOR = Color,
        COLOR = Color,
        DiffuseColor = Color,
        /// <summary>
        /// MetallicRoughness shares the value of Metalness, so this enum cannot tell a metalness
        /// texture from a combined metallic-roughness texture.
        /// </summary>
        MetallicMap = Metalness,
        MetallicRoughness = Metalness,
        RoughnessMap = Roughness,
        BumpMap = Bump,
        BUMP = Bump,
        NormalMap = Normal,
        TransparencyMap = Transparency,
        TRANSPARENCY = Transparency,
        AlphaMap = Transparency,
        Opacity = Transparency,
        EmissiveMap = Emissive
    }
}
