using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.DocObjects;
using ElviDex.Common.Assets;
using ElviDex.Public.Assets;
using ElviDex.Public.Export;
using ElviDex.Public.Misc;
using ElviDex.Public.Rhino.Export;
using ElviDex.Public.Grasshopper.Export;
using ElviDex.Public.Grasshopper.Utilities;

namespace ElviDex.Public.Grasshopper.Export
{
  /// <summary>
  /// Exporter for geometry types.
  /// </summary>
  public class GhGeometryExporterSingleton : IGhGeometryExporter
  {
    #region Constructor

    /// <summary>
    /// Constructor for singleton.
    /// </summary>
    public GhGeometryExporterSingleton(
      IRhObjectExporter rhObjectExporter,
      IAssetTypedFactory assetTypedFactory,
      IAssetUtilities assetUtilities,
      IExportUtilities exportUtilities,
      IGhBaking ghBaking
    )
    {
      RhObjectExporter = rhObjectExporter;
      AssetTypedFactory = assetTypedFactory;
      AssetUtilities = assetUtilities;
      ExportUtilities = exportUtilities;
      GhBaking = ghBaking;
    }

    #endregion

    #region Private Properties

    private IRhObjectExporter RhObjectExporter
    {
      get; set;
    }

    private IAssetTypedFactory AssetTypedFactory
    {
      get; set;
    }

    private IAssetUtilities AssetUtilities
    {
      get; set;
    }

    /// <summary>
    /// Utilities for export operations
    /// </summary>
    public IExportUtilities ExportUtilities
    {
      get; set;
    }

    /// <summary>
    /// Utilities for baking operations in GH
    /// </summary>
    private IGhBaking GhBaking
    {
      get; set;
    }

    /// <summary>
    /// Default file extension
    /// </summary>
    private string DefaultFileType { get { return "3dm"; } }

    #endregion

    #region Public Methods

    /// <summary>
    /// Bake and export the given geometry object (or list of objects).
    /// </summary>
    /// <param name="goos">Geometries for export</param>
    /// <param name="doc">Rhino document for export operation</param>
    /// <param name="att">Rhino attributes for export operation</param>
    /// <param name="options">Exporter options</param>
    /// <param name="message">Message (mainly for error handling)</param>
    /// <returns>Assets for export</returns>
    public IEnumerable<IAsset> BakeAndExportGeometry(IEnumerable<IGH_Goo> goos, RhinoDoc doc, ObjectAttributes att, Rhino.Export.IRhObjectExporterOptions options, out string message)
    {
      message = null;
      if (options is null)
        throw new ArgumentException("Export options must not be null.");

      // Check if the export is supported
      if (!this.IsSupported(options, null))
      {
        message = "The selected export format is not supported.";
        return null;
      }

      // Bake the object(s)
      List<Guid> objectIds = new List<Guid>();
      List<string> messages = new List<string>();
      if (!GhBaking.BakeGeometry(goos, doc, att, objectIds, messages)) // use all data, not only the first item
      {
        message = $"Error while baking geometry: {String.Join(Environment.NewLine, messages)}";
        return null;
      }
      return ExportGeometry(objectIds, doc, att, options, null, Guid.NewGuid(), out message);
    }

    /// <summary>
    /// Bake and export the given object in the RhinoDocument.
    /// </summary>
    /// <param name="docObj">Document object for export</param>
    /// <param name="doc">Rhino document for export operation</param>
    /// <param name="att">Rhino attributes for export operation</param>
    /// <param name="options">Exporter options</param>
    /// <param name="fallbackFileExtension">Fallback file extension in case the options are null</param>
    /// <param name="message">Message (mainly for error handling)</param>
    /// <returns>Asset for export</returns>
    public IEnumerable<IAsset> BakeAndExportGeometry(IGH_DocumentObject docObj, RhinoDoc doc, ObjectAttributes att, Rhino.Export.IRhObjectExporterOptions options, string fallbackFileExtension, out string message)
    {
      message = null;

      // Check if the export is supported
      if (!this.IsSupported(options, fallbackFileExtension))
      {
        message = "The selected export format is not supported.";
        return null;
      }

      // Check if the object can be baked
      if (!(docObj is IGH_BakeAwareObject))
      {
        message = "The given document object does not implement baking.";
        return null;
      }

      // Check whether the object is capable of baking
      var bakeAwareObj = (IGH_BakeAwareObject)docObj;
      if (!bakeAwareObj.IsBakeCapable)
      {
        message = "The given document object does not implement baking.";
        return null;
      }

      // Bake the object(s)
      List<Guid> objectIds = new List<Guid>();
      if (att == null)
        bakeAwareObj.BakeGeometry(doc, objectIds);
      else
        bakeAwareObj.BakeGeometry(doc, att, objectIds);

      // Check for failed attribute which has value Guid.Empty:
      // - https://developer.rhino3d.com/api/grasshopper/html/M_Grasshopper_Kernel_IGH_BakeAwareObject_BakeGeometry.htm
      var bakeFails = objectIds.Where((id) => { return id == Guid.Empty; }).Count();
      if (bakeFails > 0)
      {
        message = $"Baking of {bakeFails} object{(bakeFails > 1 ? "s" : "")} failed.";
        return null;
      }

      return ExportGeometry(objectIds, doc, att, options, fallbackFileExtension, docObj.InstanceGuid, out message);
    }

    /// <summary>
    /// <inheritdoc cref="BakeAndExportGeometry(IEnumerable{IGH_Goo}, RhinoDoc, ObjectAttributes, IRhObjectExporterOptions, out string)" path="*[not(self::returns)]"/>
    /// <para>Exporting is done directly from the rhino document pointer, the options will be checked for the right format</para>
    /// </summary>
    /// <returns>A list of assets for export</returns>
    private IEnumerable<IAsset> ExportGeometry(List<Guid> objectIds, RhinoDoc doc, ObjectAttributes att, Rhino.Export.IRhObjectExporterOptions options, string fallbackFileExtension, Guid? filenameGuid, out string message)
    {
      message = null;

      // Get file extension
      var extension = GetFileExtension(options, fallbackFileExtension);

      // Create a temp file path
      var filePath = Path.Combine(Path.GetTempPath(), $"{(filenameGuid ?? Guid.NewGuid())}.{extension}");

      Stream fileStream = null;
      try
      {
        // Export the rhino object(s)
        ExportStatus result = options is null ?
          // Use default exporter in case there are no options
          RhObjectExporter.ExportObjects(doc, objectIds, filePath, out message) :
          RhObjectExporter.ExportObjects(doc, objectIds, filePath, options, out message);

        doc.Objects.Delete(objectIds, true); // no notification
        objectIds.Clear();

        // No objects were exported e.g. because the result is no supported type
        // e.g. the number of results is incorrect or the result is the wrong type
        if (result == ExportStatus.Empty)
          return new List<IAsset>(); // indicate no message but return no exports

        // There was some error in the exporter
        if (result != ExportStatus.Success)
          return null;

        // Read the export to a memory stream
        fileStream = new MemoryStream();
        using (var source = new FileStream(filePath, FileMode.Open))
        {
          source.CopyTo(fileStream);

          // Reset the postition
          fileStream.Seek(0, SeekOrigin.Begin);
        }
      }
      catch (Exception e)
      {
        message = e.Message;
      }
      finally
      {
        // Delete the temp file
        if (File.Exists(filePath))
        {
          try
          {
            File.Delete(filePath);
          }
          catch { }  // possible exception here is ignored
        }

        // unexpected behaviour in case something went wrong delete objects
        if (objectIds.Count > 0)
          doc.Objects.Delete(objectIds, true);
      }

      if (fileStream == null)
        return null;

      var asset = AssetTypedFactory.CreateAsset(
        fileStream,
        AssetUtilities.ContentTypeFromFileName(extension),
        extension
      );

      AssetTypedFactory.Release(asset); // asset is referenced by the list
      return new List<IAsset>() { asset };
    }

    private string GetFileExtension(Rhino.Export.IRhObjectExporterOptions options, string fallbackFileExtension)
    {
      if (options != null)
        return options.GetFileExtension();

      return String.IsNullOrEmpty(fallbackFileExtension) ? DefaultFileType : fallbackFileExtension;
    }

    /// <summary>
    /// Check wether the export is supported.
    /// </summary>
    /// <param name="options">Export options, from which the format is derived</param>
    /// <param name="fallbackFileExtension">Fallback file extension</param>
    /// <returns>True if the format is supported</returns>
    public bool IsSupported(Rhino.Export.IRhObjectExporterOptions options, string fallbackFileExtension)
    {
      return this.IsSupported(GetFileExtension(options, fallbackFileExtension));
    }

    /// <inheritdoc />
    public bool IsSupported(ExportFormat format)
    {
      return ((IExport)RhObjectExporter).IsSupported(format);
    }

    /// <inheritdoc />
    public bool IsSupported(string format)
    {
      // Check if there is a corresponding exporter
      return ((IExport)RhObjectExporter).IsSupported(format);
    }

    #endregion
  }
}
