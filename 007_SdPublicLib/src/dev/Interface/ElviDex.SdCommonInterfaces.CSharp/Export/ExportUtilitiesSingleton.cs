using System;

namespace ElviDex.Public.Export
{
    /// <summary>
    /// Collection of utilities related to export, e.g. to convert file endings to format and vice versa.
    /// </summary>
    public class ExportUtilitiesSingleton : IExportUtilities
    {
        /// <summary>
        /// Convert a file ending to the respective export format
        /// </summary>
        public ExportFormat GuessFormatFromFileEnding(string formatString)
        {
            if (string.IsNullOrEmpty(formatString)) return ExportFormat.FormatUnknown;

            // Our enum starts with "Format". This may not be part of the string, so we add it accordinglx
            if (!formatString.StartsWith("Format"))
            {
                formatString = formatString.Substring(0, 1).ToUpperInvariant() + formatString.Substring(1).ToLowerInvariant();
                formatString = "Format" + formatString;
            }

            if (Enum.TryParse(formatString, true, out ExportFormat format))
            {
                return format;
            }
            return ExportFormat.FormatUnknown;
        }

        /// <summary>
        /// Convert an ExportFormat to the preferred file ending of this format.
        /// </summary>
        public string FileEndingFromFormat(ExportFormat format)
        {
            return Enum.GetName(typeof(ExportFormat), format).Substring(6).ToLowerInvariant();
        }

        /// <summary>
        /// Tells whether a given export format is related to image files.
        /// </summary>
        public bool IsImageFileFormat(ExportFormat format)
        {
            switch (format)
            {
                case ExportFormat.FormatBmp:
                case ExportFormat.FormatGif:
                case ExportFormat.FormatJpeg:
                case ExportFormat.FormatJpg:
                case ExportFormat.FormatPng:
                case ExportFormat.FormatTif:
                case ExportFormat.FormatTiff:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Tells whether a given export format is related to text data.
        /// </summary>
        public bool IsTextFileFormat(ExportFormat format)
        {
            switch (format)
            {
                case ExportFormat.FormatCsv:
                case ExportFormat.FormatJs:
                case ExportFormat.FormatTs:
                case ExportFormat.FormatJson:
                case ExportFormat.FormatTxt:
                case ExportFormat.FormatHtml:
                case ExportFormat.FormatXml:
                    return true;
                default:
                    return false;
            }
        }


        /// <summary>
        /// Tells whether a given export format is related to stream files.
        /// </summary>
        public bool IsStreamFileFormat(ExportFormat format)
        {
            switch (format)
            {
                case ExportFormat.FormatStream:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Tells whether a given export format is related to docuement files.
        /// </summary>
        public bool IsDocumentFileFormat(ExportFormat format)
        {
            switch (format)
            {
                case ExportFormat.FormatDocx:
                    return true;
                default:
                    return false;
            }
        }


        /// <summary>
        /// Tells whether a given export format is related to geometry files.
        /// </summary>
        public bool IsGeometryFileFormat(ExportFormat format)
        {
            switch (format)
            {
                case ExportFormat.Format3dm:
                case ExportFormat.Format3ds:
                case ExportFormat.FormatDoc:
                case ExportFormat.FormatFbx:
                case ExportFormat.FormatGltf:
                case ExportFormat.FormatGlb:
                case ExportFormat.FormatObj:
                case ExportFormat.FormatIges:
                case ExportFormat.FormatStl:
                case ExportFormat.FormatUsda:
                case ExportFormat.FormatUsdz:
                    return true;
                default:
                    return false;
            }
        }
    }
}
