/*
 * Orders levels by number from Trace at -1 to Error at 3, with Max at 99 above all of them; Debug
 * at 0 is the default value.
 */
namespace ElviDex.Public.Logging
{
    public enum LogMessageLevel
    {
        Trace = -1,
        Debug = 0,
        Info = 1,
        Warning = 2,
        Error = 3,
        Max = 99
    }
}
