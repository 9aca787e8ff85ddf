/*
 * Lists line-ending sequences; CRLF is the first member and so the default value.
 */
namespace ElviDex.Public.Export
{
    public enum TxtEndOfLine
    {
        CRLF,
        LF,
        CR
    }
}
