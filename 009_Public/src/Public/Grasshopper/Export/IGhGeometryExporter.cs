using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.DocObjects;
using ElviDex.Public.Assets;
using ElviDex.Public.Export;
using ElviDex.Public.Rhino.Export;

namespace ElviDex.Public.Grasshopper.Export
{
    /// <summary>
    /// Handler class to export Rhino.Geometries as 3D file formats.
    /// </summary>
    public interface IGhGeometryExporter : IExport
    {
        /// <summary>
        /// This method prepares the geometry for export, generating an asset retrieved by the provided options object.
        /// </summary>
        /// <param name="docObj">The Grasshopper Document object.</param>
        /// <param name="fileType">The output type</param>
        /// <param name="doc">The Rhino document that is required for baking and creating the geometries.</param>
        /// <param name="att">The attributes of the object.</param>
        IEnumerable<IAsset> BakeAndExportGeometry(IGH_DocumentObject docObj, RhinoDoc doc, ObjectAttributes att, IRhObjectExporterOptions options, string fallbackFileExtension, out string message);

        IEnumerable<IAsset> BakeAndExportGeometry(IEnumerable<IGH_Goo> goos, RhinoDoc doc, ObjectAttributes att, IRhObjectExporterOptions options, out string message);

        bool IsSupported(IRhObjectExporterOptions options, string fallbackFileExtension);
    }
}
