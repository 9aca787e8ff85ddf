/*
 * Lists material versions; V1 is the first member and so the default value.
 */
namespace ElviDex.Public.Material
{
    public enum MaterialVersion
    {
        V1,
        V2,
        GLTF2
    }
}
