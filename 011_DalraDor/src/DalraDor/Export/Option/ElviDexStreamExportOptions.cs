/*
 * Builds stream-export options whose content type and file extension come from a single text
 * input, resolved through the injected asset utilities. The constructor gathers the supported
 * content types once and turns them into two parallel lists: display labels, and the
 * comma-separated expressions they stand for. AddedToDocument hands both lists to the content-type
 * input. SolveInstance first writes a generic binary content type and its extension as defaults,
 * then tries to resolve the input. Only a successful lookup replaces both values, and an optional
 * input can override the extension.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using ElviDex.Common.Asset;
using ElviDex.Common.Assets;

namespace DalraDor.Export.Option
{
    public class ElviDexStreamExportOptions : ElviDexExportOptionsBase
    {
        private int _idxContentType;
        private int _idxOverrideFileEnding;

        /// <summary>
        /// Injected class containing utility functions related to file asset downloads.
        /// </summary>
        private IAssetUtilities AssetUtilities { get; set; }

        /// <summary>
        /// Both lists are built from the same ordered sequence, so entry i of dropdownValues is the
        /// label for entry i of dropdownExpressions.
        /// </summary>
        private readonly List<string> dropdownValues;
        private readonly List<string> dropdownExpressions;

        /// <inheritdoc cref="ElviDexExportOptionsBase(string,string,string, string)"/>
        public ElviDexStreamExportOptions()
            : base("Stream Export Options", "ExportStream",
                $"Export a stream and configure which export options to use.")
        {
            // Obtain injected asset utilities class
            AssetUtilities = SdForGhIocContainer.AssetUtilities;

            // Types with no user-facing name are dropped, and the rest are sorted by file
            // extension.
            var types = AssetUtilities.GetSupportedContentTypeData().Where(d => !string.IsNullOrEmpty(d.UserFriendlyUIName)).OrderBy(d => d.FileExtension).ToList();
            
            // Generate corresponding string lists
            dropdownValues = types.Select(d =>
            {
                // MIME types longer than 15 characters are cut to their first 14 characters plus
                // an ellipsis. For example, application/octet-stream (24 characters) shows as
                // application/oc…, while a type of exactly 15 characters is shown whole.
                var m = d.MIMEType.Length > 15 ? $"{d.MIMEType.Substring(0, 14)}…" : d.MIMEType;
                return $"{d.UserFriendlyUIName} ({d.FileExtension}, {m})";
            }).ToList();
            // Expressions use the extension,MIME form that SolveInstance splits on the comma, so a
            // dropdown choice goes through the two-token lookup path.
            dropdownExpressions = types.Select(d => $"{d.FileExtension},{d.MIMEType}").ToList();
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            _idxContentType = pManager.AddTextParameter(
                "ContentType", "C",
                $"Specify a file ending like \"txt\", a MIME type like \"text/plain\", or a file ending and a content type separated by a comma.",
                GH_ParamAccess.item);
            // Defaults to an empty string, which SolveInstance treats the same as having no
            // override.
            _idxOverrideFileEnding = pManager.AddTextParameter(
                "FileEnding", "E",
                $"Optionally specify a file ending to use instead of the default file ending " +
                $"for the given content type",
                GH_ParamAccess.item, "");
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            base.RegisterOutputParams(pManager);
        }
        
        /// <summary>
        /// Needed to add the possible dropdown values to this component.
        /// </summary>
        /// <param name="document"></param>
        public override void AddedToDocument(GH_Document document)
        {
            // Labels and expressions are passed together. Both were built in the same order in the
            // constructor, and _idxContentType was set by RegisterInputParams during base
            // construction.
            this.AddValueListOptions(_idxContentType, dropdownValues, dropdownExpressions);
            base.AddedToDocument(document);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            ElviDex.Public.Rhino.Export.IRhObjectExporterOptions exportOptions =
                SdForGhIocContainer.RhObjectExporterOptionsFactory.CreateDefaultOptions();
            exportOptions.SetExportFormat(ElviDex.Public.Export.ExportFormat.FormatStream);
            
            // *** Default ContentType and FileEnding ***
            exportOptions.SetExportOption(ElviDex.Public.Rhino.Export.StreamExportOptions.ContentType.ToString(),
                AssetUtilities.GenericBinaryContentType);
            // These defaults are written before parsing, so a failed lookup below still leaves a
            // complete content type and extension. "bin" is the fallback argument passed to
            // FileEndingFromContentType.
            exportOptions.SetExportOption(ElviDex.Public.Rhino.Export.StreamExportOptions.FileExtension.ToString(),
                AssetUtilities.FileEndingFromContentType(AssetUtilities.GenericBinaryContentType, "bin"));

            // *** Content Type and File Ending ***
            IFileAssetContentTypeData contentTypeData = null;
            var inputContentType = "";
            // GetData returns false when nothing arrives. Parsing is then skipped and
            // contentTypeData stays null.
            if (DA.GetData(_idxContentType, ref inputContentType))
            {
                // Only the first two comma-separated tokens are used. For example,
                // "stl,model/stl,x" is read as extension "stl" and MIME type "model/stl".
                var exprTokens = inputContentType.Split(',');
                if (exprTokens.Length > 1)
                {
                    // The exact pair is tried first. If that fails, the extension alone is tried,
                    // then the MIME type alone, with a warning naming whichever fallback matched.
                    contentTypeData = AssetUtilities.ContentTypeDataFromFileNameAndMimeType(exprTokens[0], exprTokens[1]);
                    if (contentTypeData == null)
                    {
                        contentTypeData = AssetUtilities.ContentTypeDataFromFileName(exprTokens[0]);
                        if (contentTypeData != null)
                        {
                            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                                $"Could not find a matching file extension and content type, " +
                                $"falling back to \"{contentTypeData.FileExtension}\" and \"{contentTypeData.MIMEType}\"");
                        }
                        else
                        {
                            // If neither single lookup matches, contentTypeData stays null and the
                            // warning further down reports the generic fallback.
                            contentTypeData = AssetUtilities.ContentTypeDataFromMimeType(exprTokens[1]);
                            if (contentTypeData != null)
                            {
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                                    $"Could not find a matching file extension and content type, " +
                                    $"falling back to \"{contentTypeData.FileExtension}\" and \"{contentTypeData.MIMEType}\"");
                            }
                            
                        }
                    }
                }
                else
                {
                    // Without a comma the text could be either form. It is tried as a file name
                    // first and only then as a MIME type, so "text/plain" reaches the MIME lookup
                    // only if the file-name lookup returns null.
                    contentTypeData = AssetUtilities.ContentTypeDataFromFileName(inputContentType);
                    if (contentTypeData == null)
                    {
                        contentTypeData = AssetUtilities.ContentTypeDataFromMimeType(inputContentType);
                    }
                }

            }

            if (contentTypeData == null)
            {
                // Nothing is rewritten on failure, so the defaults set above stay in the output.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                    $"Could not find a matching file extension and content type, " +
                    $"falling back to \"bin\" and \"application/octet-stream\"");
            }
            else
            {
                string fileEnding = null;
                // The override is read only after a successful lookup. A null or empty value keeps
                // the resolved extension, while "log" replaces it and keeps the looked-up MIME
                // type.
                DA.GetData(_idxOverrideFileEnding, ref fileEnding);
                exportOptions.SetExportOption(ElviDex.Public.Rhino.Export.StreamExportOptions.ContentType.ToString(),
                    contentTypeData.MIMEType);
                exportOptions.SetExportOption(ElviDex.Public.Rhino.Export.StreamExportOptions.FileExtension.ToString(),
                    string.IsNullOrEmpty(fileEnding) ? contentTypeData.FileExtension : fileEnding);
            }

            // The output is set on every path through this method, including the fallback.
            DA.SetData(_idxOutpOption, exportOptions);
        }


        /// <inheritdoc />
        protected override System.Drawing.Bitmap Icon => DalraDor.Properties.Resources.stream_export_options;

        /// <inheritdoc />
        public override Guid ComponentGuid =>
            new Guid("36BE05A8-8A2F-416D-8426-96E8B86C3B0B");
    }
}
