namespace ElviDex.Public.Logging
{
    public enum LogMessageLevel
    {
        Debug = 0,
        Info = 1,
        Warning = 2,
        Error = 3,
        Max = 99
    }
}
