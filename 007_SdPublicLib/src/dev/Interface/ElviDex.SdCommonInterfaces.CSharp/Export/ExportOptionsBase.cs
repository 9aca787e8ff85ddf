using ElviDex.Public.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ElviDex.Public.Export
{
    /// <summary>
    ///  Base class for all IExportOption implementations
    /// </summary>
    public class ExportOptionsBase : PropertyList, IExportOptions
    {
#pragma warning disable IDE1006 // Naming Styles
        private static string FileEndingPropertyName = "__ExportFormat";
        private static string IsStreamExportPropertyName = "__IsStreamExportFormat";
#pragma warning restore IDE1006 // Naming Styles

        public IExportUtilities ExportUtilities { get; private set; }

        protected Dictionary<string, Type> PermittedInputs = new Dictionary<string, Type>();

        /// <summary>
        /// Ctor: Default ExportOptions
        /// </summary>
        public ExportOptionsBase(IPropertyFactory propertyFactory, ICultureInfoProvider cultureInfoProvider, IExportUtilities exportUtilities) : 
            base(propertyFactory, cultureInfoProvider) {
            ExportUtilities = exportUtilities;
        }
        /// <summary>
        /// Ctor: Copy other ExportOptions
        /// </summary>
        public ExportOptionsBase(IExportOptions options) : base(options)
        {
            ExportUtilities = options.ExportUtilities;
            if (options is ExportOptionsBase other)
            {
                // The copy has its own dictionary, so changing permitted inputs on one object
                // leaves the other alone. A source that is not an ExportOptionsBase leaves the set
                // empty, and SetExportOption rejects every key until SetExportFormat is called.
                PermittedInputs = new Dictionary<string, Type>(other.PermittedInputs);
            }
        }

        /// <summary>
        /// The two internal keys are hidden from callers that enumerate options, but GetProperty
        /// still finds them, so GetExportFormat keeps working.
        /// </summary>
        public override IEnumerable<IProperty> Properties => base.Properties.Where(
            p => p.Key != FileEndingPropertyName && p.Key != IsStreamExportPropertyName);

        /// <summary>
        /// Returns the format with which we export the asset, irrespectively of the type of export options. Returns FormatUnknown if no format is specified.
        /// </summary>
        /// <returns></returns>
        public ExportFormat GetExportFormat()
        {
            // The stream flag wins over the stored file ending, but only when it holds a boolean.
            if (GetProperty(IsStreamExportPropertyName).ValueType == PropertyType.Boolean &&
                (bool)GetProperty(IsStreamExportPropertyName).Value)
            {
                return ExportFormat.FormatStream;
            }
            var ext = GetPropertyValueAsString(FileEndingPropertyName);
            return ext == null ? ExportFormat.FormatUnknown : ExportUtilities.GuessFormatFromFileEnding(ext);
        }

        /// <summary>
        /// Returns the extension with which we export the asset, irrespectively of the type of export options. Returns null if no format is specified.
        /// </summary>
        public string GetFileExtension()
        {
            var format = GetExportFormat();
            if (format == ExportFormat.FormatStream)
            {
                // Stream exports have no fixed ending, so the caller's "FileExtension" option is
                // used.
                return GetPropertyValueAsString("FileExtension");
            }
            return ExportUtilities.FileEndingFromFormat(format);
        }

        /// <summary>
        /// Set export format to a basic setting. This will remove previous input. Returns false if the provided format is unknown. 
        /// For specific export options we provide special classes that implement special parameters, 
        /// e.g. specify texture size with image exports, text encoding with the TXT export, or a bounding box for the 3dm export.
        /// </summary>
        public virtual bool SetExportFormat(ExportFormat format)
        {
            // Returning before Clear keeps the existing options when the format is unknown.
            if (format == ExportFormat.FormatUnknown) return false;
            // Clear also drops the internal format keys, so they are added again right after.
            Clear();
            AddProperty(PropertyFactory.String(FileEndingPropertyName, ExportUtilities.FileEndingFromFormat(format)));
            AddProperty(PropertyFactory.Boolean(IsStreamExportPropertyName, format == ExportFormat.FormatStream));
            PermittedInputs = new Dictionary<string, Type>();
            // Formats without a case here permit no inputs, so SetExportOption returns false for
            // any key.
            switch (format)
            {
                // String
                case ExportFormat.FormatCsv:
                case ExportFormat.FormatJson:
                case ExportFormat.FormatJs:
                case ExportFormat.FormatTs:
                case ExportFormat.FormatHtml:
                case ExportFormat.FormatXml:
                case ExportFormat.FormatTxt:
                    PermittedInputs.Add("EndOfLine", typeof(TxtEndOfLine));
                    PermittedInputs.Add("Encoding", typeof(TxtEncoding));
                    break;
                case ExportFormat.FormatBmp:
                case ExportFormat.FormatGif:
                case ExportFormat.FormatJpg:
                case ExportFormat.FormatJpeg:
                case ExportFormat.FormatPng:
                case ExportFormat.FormatTif:
                case ExportFormat.FormatTiff:
                    PermittedInputs.Add("QualityLevel", typeof(int));
                    break;
                case ExportFormat.FormatStream:
                    PermittedInputs.Add("ContentType", typeof(string));
                    PermittedInputs.Add("FileExtension", typeof(string));
                    break;
            }
            return true;
        }

        /// <summary>
        /// Set export option.
        /// </summary>
        public bool SetExportOption(string key, object val)
        {
            if (PermittedInputs.TryGetValue(key, out var type))
            {
                // The type must match exactly: an int for "QualityLevel" passes, a long or a
                // subclass does not. val must not be null, because GetType is called on it.
                if (val.GetType() != type)
                {
                    // Wrong type of export option
                    return false;
                }
                AddProperty(PropertyFactory.Create(key, val));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Set export format from file extension string
        /// </summary>
        public bool SetExportFormat(string fileExtension)
        {
            // If the ending maps to FormatUnknown, nothing changes and false is returned.
            return SetExportFormat(ExportUtilities.GuessFormatFromFileEnding(fileExtension));
        }


    }
}
