using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using ElviDex.Common.Assets;
using ElviDex.Public.Assets;
using ElviDex.Public.Export;
using ElviDex.Public.Misc;

namespace ElviDex.Public.Grasshopper.Export
{
  /// <summary>
  /// Turns a Grasshopper parameter's volatile data into exportable assets for the text, image,
  /// document and stream format families.
  /// </summary>
  public class GhGeneralExporterSingleton: ExportBase, IGhGeneralExporter
  {
    #region Constructor

    /// <summary>
    /// Constructor for singleton.
    /// </summary>
    public GhGeneralExporterSingleton(
      IAssetTypedFactory assetTypedFactory,
      IAssetUtilities assetUtilities,
      IExportUtilities exportUtilities
    ) : base(exportUtilities)
    {
      AssetTypedFactory = assetTypedFactory;
      AssetUtilities = assetUtilities;
    }

    #endregion

    #region Private Properties

    private IAssetTypedFactory AssetTypedFactory { get; set; }

    private IAssetUtilities AssetUtilities { get; set; }

    #endregion

    #region Public Methods

    /// <summary>
    /// Export data in the params volatile data.
    /// </summary>
    /// <param name="param">Parameter from which to export the volatile data</param>
    /// <param name="fileType">File type for export</param>
    /// <returns>List of assets for export</returns>
    public IEnumerable<IAsset> ExportData(IGH_Param param, string fileType)
    {
      // Both the format and the content type come from the same file type string.
      var format = ExportUtilities.GuessFormatFromFileEnding(fileType);
      var contentType = AssetUtilities.ContentTypeFromFileName(fileType);

      IEnumerable<IAsset> assetsForExport = new List<IAsset>();

      // Check if the format is a text format. If so, create export assets for text
      if (ExportUtilities.IsTextFileFormat(format))
      {
        // Create a string array from the params' volatile data
        List<string> goos = new List<string>();
        // AllData(true) skips null items, so null entries never reach the cast.
        foreach (var goo in param.VolatileData.AllData(true))
        {
          var g = new GH_String();
          if (g.CastFrom(goo))
            goos.Add(g.Value);
        }
        // If no item converts to a string, no asset is created and the result is an empty list.
        if (goos.Count <= 0)
          return assetsForExport;

        // Create a memory stream
        Stream fstream = new MemoryStream();
        var sw = new StreamWriter(fstream);

        // Write the strings to the stream
        for (var i = 0; i < goos.Count; i++)
        {
          // Make sure every string ends with a line break
          var gooValue = goos[i];
          // Every item becomes one line, and a line break already at the end is not doubled. For
          // example, "a" and "b" + NewLine are both written as "a" + NewLine and "b" + NewLine.
          if (!gooValue.EndsWith(Environment.NewLine))
            gooValue += Environment.NewLine;
          sw.Write(gooValue);
        }

        // Flushing pushes the buffered text into the memory stream before it goes to the factory.
        // The writer is not disposed, because disposing it would also close the stream.
        sw.Flush();

        // Create a new asset
        var textAsset = AssetTypedFactory.CreateAsset(fstream, contentType, fileType);

        AssetTypedFactory.Release(textAsset); // asset is referenced by the list
        assetsForExport = new List<IAsset>() { textAsset };
      }
      else if (ExportUtilities.IsImageFileFormat(format))
      {
        // Create a png/jpeg from the param's volatile content
        Bitmap bitmap = null;
        foreach (var goo in param.VolatileData.AllData(true))
        {
          // The first item that converts to a non-null bitmap is used and the rest are ignored.
          if (goo.CastTo(out bitmap) && bitmap != null)
            break;
        }
        // Validate the image before exporting (GetThumbnail in RhinoLib will return
        // an image of size 0x0 if there is no data which breaks the export here.
        if (bitmap == null)
          return assetsForExport;
        if (bitmap.Width == 0 || bitmap.Height == 0)
          return assetsForExport;

        // This overload always uses quality 100.
        var bitmapAsset = AssetTypedFactory.CreateAssetBitmap(bitmap, contentType, fileType, 100);

        AssetTypedFactory.Release(bitmapAsset); // asset is referenced by the list
        assetsForExport = new List<IAsset>() { bitmapAsset };
      }
      else if (ExportUtilities.IsDocumentFileFormat(format))
      {
        // Get a stream from the param's volatile content
        Stream datastream = null;
        foreach (var goo in param.VolatileData.AllData(true))
        {
          // The first item that converts to a non-null stream is used.
          if (goo.CastTo(out datastream) && datastream != null)
            break;
        }
        if (datastream == null)
          return assetsForExport;

        var dataAsset = AssetTypedFactory.CreateAsset(datastream, contentType, fileType);

        AssetTypedFactory.Release(dataAsset); // asset is referenced by the list
        assetsForExport = new List<IAsset>() { dataAsset };
      }
      return assetsForExport;
    }

    /// <summary>
    /// Export data in the params volatile data.
    /// </summary>
    /// <param name="param">Parameter from which to export the volatile data</param>
    /// <param name="options">Export options</param>
    /// <returns>List of assets for export</returns>
    public IEnumerable<IAsset> ExportData(IGH_Param param, IExportOptions options)
    {
      var goos = param.VolatileData.AllData(true);
      var assets = new List<IAsset>();

      // The list holds at most one asset; a null result leaves it empty.
      var asset = ExportData(goos, options);
      if (asset != null)
        assets.Add(asset);

      return assets;
    }

    /// <summary>
    /// Export data in the params volatile data.
    /// </summary>
    /// <param name="goos">Goos to export</param>
    /// <param name="options">Export options</param>
    /// <returns>An asset for export</returns>
    public IAsset ExportData(IEnumerable<IGH_Goo> goos, IExportOptions options)
    {
      // Get the file type
      var fileType = options.GetFileExtension();
      var contentType = AssetUtilities.ContentTypeFromFileName(fileType);
      var format = options.GetExportFormat();

      IAsset asset = null; // the resulting asset

      // Check if the format is a text format. If so, create export assets for text
      if (ExportUtilities.IsTextFileFormat(format))
      {
        // Get the end of line str
        string endOfLine = options.HasProperty("EndOfLine") ?
          options.GetPropertyValueAsString("EndOfLine") :
          "CRLF";

        // Get the encoding option
        var enc = Encoding.UTF8;
        // Unrecognised encoding names keep the UTF-8 default. That default and "UTF_8" both write
        // a byte order mark, while "UTF_8_NO_BOM" does not. ASCII turns non-ASCII characters into
        // '?'.
        if (options.HasProperty("Encoding"))
        {
          // Encoding to use
          var encStr = options.GetPropertyValueAsString("Encoding");
          if (encStr == "ASCII")
            enc = Encoding.ASCII;
          else if (encStr == "UTF_8_NO_BOM")
            enc = new UTF8Encoding(false);
          else if (encStr == "UTF_8")
            enc = new UTF8Encoding(true);
        }

        // Create a string array from the params' volatile data
        var gooStrings = new List<string>();
        foreach (var goo in goos)
        {
          GH_String g = new GH_String();
          if (g.CastFrom(goo))
          {
            // create modified strings for new lines
            var gooString = g.Value;
            // Only Environment.NewLine sequences are rewritten. "CRLF" and unknown values leave
            // the text as it is. For example, where NewLine is "\r\n", "a\r\nb" becomes "a\nb"
            // with "LF".
            switch (endOfLine)
            {
              case "CR":
                gooString = g.Value.Replace(Environment.NewLine, "\r");
                break;
              case "LF":
                gooString = g.Value.Replace(Environment.NewLine, "\n");
                break;
            }
            gooStrings.Add(gooString);
          }
        }
        if (gooStrings.Count <= 0)
          return null;

        // Create a memory stream
        Stream fstream = new MemoryStream();
        var sw = new StreamWriter(fstream, enc);

        // Write the strings to the stream
        for (var i = 0; i < gooStrings.Count; i++)
        {
          // Make sure every string ends with a line break
          var gooValue = gooStrings[i];
          // The terminator matches the chosen line ending, and unknown values fall back to
          // Environment.NewLine.
          var lineBreak = endOfLine == "CR" ? "\r" : endOfLine == "LF" ? "\n" : Environment.NewLine;
          if (!gooValue.EndsWith(lineBreak))
            gooValue += lineBreak;
          sw.Write(gooValue);
        }

        sw.Flush();

        // Create a new asset
        var textAsset = AssetTypedFactory.CreateAsset(
          fstream,
          contentType,
          fileType
        );

        AssetTypedFactory.Release(textAsset); // asset is referenced by the list
        return textAsset;
      }
      else if (ExportUtilities.IsImageFileFormat(format))
      {
        // Get quality level option
        var qualityLevel = 100; // 100 as a default
        // Only an integer from 1 to 100 replaces the default. Values such as "0", "150" or "high"
        // keep 100.
        if (options.HasProperty("QualityLevel") &&
            int.TryParse(options.GetPropertyValueAsString("QualityLevel"), out int qualityValue) && 0 < qualityValue && qualityValue <= 100)
          qualityLevel = qualityValue;

        // Create a png/jpeg from the param's volatile content
        Bitmap bitmap = null;
        foreach (var goo in goos)
        {
          if (goo.CastTo(out bitmap) && bitmap != null)
            break;
        }
        // Validate the image before exporting (GetThumbnail in RhinoLib will return
        // an image of size 0x0 if there is no data which breaks the export here.
        if (bitmap == null)
          return null;

        // A bitmap with zero width or height gives no asset.
        if (bitmap.Width == 0 || bitmap.Height == 0)
          return null;

        var bitmapAsset = AssetTypedFactory.CreateAssetBitmap(
          bitmap,
          contentType,
          fileType,
          qualityLevel
        );

        AssetTypedFactory.Release(bitmapAsset); // asset is referenced by the list
        return bitmapAsset;
      }
      // Try document or/and stream formats
      else if (ExportUtilities.IsDocumentFileFormat(format) ||
        ExportUtilities.IsStreamFileFormat(format))
      {
        // Get the content-type
        if (ExportUtilities.IsStreamFileFormat(format))
          contentType = options.GetPropertyValueAsString("ContentType");

        // Get a stream from the param's volatile content
        Stream fileStream = null;
        foreach (var goo in goos)
        {
          if (goo.CastTo(out fileStream) && fileStream != null)
            break;
        }
        if (fileStream == null)
        {
          // Try to get a string input and convert it to a stream
          if (ExportUtilities.IsStreamFileFormat(format))
          {
            string streamStr = null;
            // This walks the goos sequence a second time, so it must be re-enumerable. The
            // fallback applies only to stream formats.
            foreach (var goo in goos)
            {
              if (goo.CastTo(out streamStr) && streamStr != null)
              {
                // The string is encoded as UTF-8 bytes with no byte order mark.
                fileStream = new MemoryStream(UTF8Encoding.UTF8.GetBytes(streamStr));
                break;
              }
            }
          }

          // if stream is still null return null
          if (fileStream == null)
            return null;
        }

        var docAsset = AssetTypedFactory.CreateAsset(
          fileStream,
          contentType,
          fileType
        );

        AssetTypedFactory.Release(docAsset); // asset is referenced by the list
        return docAsset;
      }
      // Formats outside the handled families give no asset.
      return null;

    }

    /// <inheritdoc />
    public override bool IsSupported(ExportFormat format)
    {
      // These are the same four format families that the options overload handles.
      if (ExportUtilities.IsImageFileFormat(format))
        return true;
      if (ExportUtilities.IsTextFileFormat(format))
        return true;
      if (ExportUtilities.IsDocumentFileFormat(format))
        return true;
      if (ExportUtilities.IsStreamFileFormat(format))
        return true;
      return false;
    }

    #endregion
  }
}
