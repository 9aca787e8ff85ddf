using System.Collections.Generic;

namespace ElviDex.SDK.Stargate.Dto.Commands
{
    /// <summary>
    /// Represents the data of the "ExportFile" command.
    /// </summary>
    public class ExportFileCommandDto
    {
        /// <summary>
        /// Target model
        /// </summary>
        public ExportFileModelCommandDto Model { get; set; }

        /// <summary>
        /// Parameters to override before computing output
        /// </summary>
        public IDictionary<string, string> Parameters { get; set; }

        /// <summary>
        /// Target export output
        /// </summary>
        public ExportFileExportCommandDto Export { get; set; }
    }

    /// <summary>
    /// Represents the data of the "Model" part of the command's payload.
    /// </summary>
    public class ExportFileModelCommandDto
    {
        /// <summary>
        /// ID of model to export
        /// </summary>
        public string Id { get; set; }
    }

    /// <summary>
    /// Represents the data of the "Export" part of the command dto.
    /// </summary>
    public class ExportFileExportCommandDto
    {
        /// <summary>
        /// ID of export to export
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Index of export to export
        /// </summary>
        public int Index { get; set; }
    }
}
