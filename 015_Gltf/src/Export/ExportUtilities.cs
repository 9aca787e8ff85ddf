/*
 * Declares mapping between ExportFormat values and file endings in both directions. It also has
 * predicates that place a format in the image, text, document, stream or geometry category.
 */
namespace ElviDex.Public.Export
{
    public interface IExportUtilities
    {
        ExportFormat GuessFormatFromFileEnding(string fileEnding);
        string FileEndingFromFormat(ExportFormat format);

        bool IsImageFileFormat(ExportFormat format);
        bool IsTextFileFormat(ExportFormat format);
        bool IsDocumentFileFormat(ExportFormat format);
        bool IsStreamFileFormat(ExportFormat format);
        bool IsGeometryFileFormat(ExportFormat format);
    }
}
