namespace ElviDex.Public.Export
{
    public interface IExport
    {

        // returns true if format is supported
        bool IsSupported(ExportFormat format);

        // returns true if format is supported
        bool IsSupported(string format);

        IExportUtilities ExportUtilities { get; }
    }
}
