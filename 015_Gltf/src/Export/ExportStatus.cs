/*
 * Lists export outcomes; Unknown is the first member and so the default value.
 */
namespace ElviDex.Public.Export
{
    public enum ExportStatus
    {
        Unknown,
        Failure,
        Success,
        Empty,
        MaxSizeExceeded
    }
}
