/*
 * Lists reporting destinations; Default is an alias of All, and both equal 0.
 */
namespace ElviDex.Public.Logging
{
    public enum LogMessageTarget
    {
        All = 0,
        Local = 1,
        Remote = 2,
        Session = 3,
        Default = All
    }
}
