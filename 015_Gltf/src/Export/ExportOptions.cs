/*
 * Declares export options as a property list whose format can be set from an ExportFormat or from
 * a file extension, with each setter returning a bool.
 */
using ElviDex.Public.Misc;

namespace ElviDex.Public.Export
{
    public interface IExportOptions : IPropertyList
    {
        bool SetExportOption(string key, object val);
        ExportFormat GetExportFormat();
        bool SetExportFormat(ExportFormat format);
        bool SetExportFormat(string fileExtension);

        string GetFileExtension();

        IExportUtilities ExportUtilities { get; }
    }
}
