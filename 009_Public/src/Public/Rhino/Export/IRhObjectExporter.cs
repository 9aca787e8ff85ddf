using System;
using System.Collections.Generic;
using Rhino;
using ElviDex.Public.Export;
using ElviDex.Public.Logging;

namespace ElviDex.Public.Rhino.Export
{
    /// <summary>
    /// Handler class to export Rhino.Geometries as 3D file formats.
    /// </summary>
    public interface IRhObjectExporter : IExport, ILoggable
    {
        /// <summary>
        /// This method writes a set of Rhino objects to file and saves it in the desired file format. This operation is supposed
        /// to be cached.
        /// </summary>
        /// <param name="doc">Reference to the Rhino document containing the geometry, is required for linked geometry and
        /// all attached data.</param>
        /// <param name="ids">the ids of the objects in the RhinoDoc</param>
        /// <param name="filepath">The full path to the target file.</param>
        /// <returns>True on success, otherwise false.</returns>
        ExportStatus ExportObjects(RhinoDoc doc, IEnumerable<Guid> ids, string filepath, out string message);

        /// <summary>
        /// This method writes a set of Rhino objects to file and saves it in the desired file format. This operation is supposed
        /// to be cached.
        /// </summary>
        /// <param name="doc">Reference to the Rhino document containing the geometry, is required for linked geometry and
        /// all attached data.</param>
        /// <param name="ids">the ids of the objects in the RhinoDoc</param>
        /// <param name="filepath">The full path to the target file.</param>
        /// <param name="options">The options define a variety of properties that can be modified for each format. See
        /// GetDefaultExportOptions() to retrieve a widget for creating/modifying new options.</param>
        /// <returns>True on success, otherwise false.</returns>
        ExportStatus ExportObjects(RhinoDoc doc, IEnumerable<Guid> ids, string filepath, IRhObjectExporterOptions options, out string message);
    }
}
