/*
 * Lists alpha modes; OPAQUE is the first member and so the default value.
 */
namespace ElviDex.Public.Material
{
    public enum MaterialAlphaMode
    {
        OPAQUE,
        BLEND,
        MASK
    }
}
