/*
 * Lists text encodings; ASCII is the first member and so the default value.
 */
namespace ElviDex.Public.Export
{
    public enum TxtEncoding
    {
        ASCII,
        UTF_8,
        UTF_8_NO_BOM
    }
}
