namespace ElviDex.Public.Export
{
    /// <summary>
    /// Base of the exporters: a file ending is supported when the format it stands for is.
    /// </summary>
    public abstract class ExportBase : IExport
    {
        protected ExportBase(IExportUtilities exportUtilities)
        {
            ExportUtilities = exportUtilities;
        }

        public IExportUtilities ExportUtilities { get; }

        public abstract bool IsSupported(ExportFormat format);

        public bool IsSupported(string format)
        {
            return IsSupported(ExportUtilities.GuessFormatFromFileEnding(format));
        }
    }
}
