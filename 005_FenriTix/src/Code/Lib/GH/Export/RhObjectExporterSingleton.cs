/*
 * Exports chosen objects of a Rhino document to a file by selecting them and running Rhino's
 * scripted -_Export command on the Rhino UI thread. Both ExportObjects overloads take the same
 * path: refuse an existing file, settle the format, keep only ids whose Rhino object type the
 * format accepts, select exactly those with redraw off, run the script, then clear the selection
 * and turn redraw back on. One overload works out the format from the file extension and uses
 * fixed option scripts. The other takes its format, object types and script from an
 * IRhObjectExporterOptions, and for DWG/DXF first sets up a Rhino AutoCAD scheme. Results come
 * back as an ExportStatus with an out message, and each call is logged through LogMessageCreator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Rhino;
using Rhino.DocObjects;
using ElviDex.Public.Export;
using ElviDex.Public.Logging;
using ElviDex.Public.Rhino.Ui;

namespace ElviDex.Public.Rhino.Export
{
    /// <summary>
    /// Export Rhino objects (via scripting).
    /// </summary>
    public class RhObjectExporterSingleton : ExportBase, IRhObjectExporter
    {
        /// <summary>
        /// Set this env var if you want to enable debug prints.
        /// <code>SD_DEBUG=true</code>
        /// </summary>
        private bool EchoScriptOutput = !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("SD_DEBUG"));

        /// <summary>
        /// Constructor
        /// </summary>
        public RhObjectExporterSingleton(
            IExportUtilities exportUtilities,
            ILogMessageCreator logMessageCreator) :
            base(exportUtilities)
        {
            // ExportObjects calls Create on this logger at its start, so it must be non-null by
            // then; the public setter can replace it later.
            LogMessageCreator = logMessageCreator;
        }

        /// <summary>
        /// The logger.
        /// </summary>
        public ILogMessageCreator LogMessageCreator { get; set; }

        /// <summary>
        ///     Exporter responsibilities: Filter out objects. Set options in Rhino. Unselect all. Export using selection. Restore options in Rhino.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="obj_ids"></param>
        /// <param name="filepath"></param>
        /// <returns></returns>
        public ExportStatus ExportObjects(RhinoDoc doc, IEnumerable<System.Guid> obj_ids, string filepath, out string message)
        {
            // The message stays null on success, and in this overload also when nothing exportable
            // is found.
            message = null;

            // The using declaration disposes the log entry on every return path below.
            using var logMessage = LogMessageCreator.Create("RhObjectExporterSingleton.ExportObjects");

            // An existing file is never overwritten; the call fails before any Rhino state is
            // changed.
            if (File.Exists(filepath))
            {
                message = $"File already exists: {filepath}";
                logMessage.Error(message);
                return ExportStatus.Failure;
            }

            string extension = Path.GetExtension(filepath);

            // Path.GetExtension returns ".stl" for "part.stl", which becomes "stl"; a path without
            // an extension gives "".
            if (extension.StartsWith(".")) { extension = extension.Substring(1); }

            // This check runs on the extension before it is lowercased.
            if (!IsSupported(extension))
            {
                message = $"File type {extension} is not supported for export yet";
                logMessage.Error($"File type {extension} is not supported for export yet");
                return ExportStatus.Failure;
            }

            //Lookup: websites for RHINO 7
            //------------------------
            //https://www.rhino3d.com/7/new/mac/others/3dm_scripting/
            //https://github.com/mcneel/rhino-developer-samples/blob/54a6e50bcec16ae4d2a1f3671df0dc886a689ffa/dotnet/cs/FileIO/ExportTextureCoordinatesFromObjects/ExportTextureCoordinatesFromObjectsCommand.cs
            //https://developer.rhino3d.com/guides/scripting/import-export/

            var filterObjTypes = new List<ObjectType>();
            // Stays empty for 3dm, so the 3dm script carries only the fixed switches and the path.
            var exportOptionsScript = "";

            if (string.IsNullOrEmpty(extension))
            {
                message = $"Error getting file extension for {filepath}";
                logMessage.Error(message);
                return ExportStatus.Failure;
            }

            // Lowercased so that, for example, "STL" matches the "stl" branch.
            extension = extension.ToLower();

            //http://developer.rhino3d.com/guides/scripting/script_export/
            //https://wiki.mcneel.com/developer/scriptsamples/layoutpages
            if (extension == "3dm")
            {
                // This 3dm type list is narrower than the one in the options class: SubD,
                // Extrusion and InstanceReference objects are not exported here.
                filterObjTypes.Add(ObjectType.Point);
                filterObjTypes.Add(ObjectType.PointSet);
                filterObjTypes.Add(ObjectType.Curve);
                filterObjTypes.Add(ObjectType.Surface);
                filterObjTypes.Add(ObjectType.Brep);
                filterObjTypes.Add(ObjectType.Mesh);
                filterObjTypes.Add(ObjectType.Annotation);
                filterObjTypes.Add(ObjectType.TextDot);
                filterObjTypes.Add(ObjectType.Hatch);
            }
            else if (extension == "dxf" || extension == "dwg")
            {
                filterObjTypes.Add(ObjectType.Point);
                filterObjTypes.Add(ObjectType.Curve);
                filterObjTypes.Add(ObjectType.Surface);
                filterObjTypes.Add(ObjectType.Brep);
                filterObjTypes.Add(ObjectType.Mesh);
                filterObjTypes.Add(ObjectType.Annotation);
                filterObjTypes.Add(ObjectType.Hatch);

                // Scheme settings on OSX and Windows
                exportOptionsScript = @"_Scheme ""2007 Solids"" _Enter";
            }
            else if (extension == "stl")
            {
                filterObjTypes.Add(ObjectType.Mesh);

                // The STL and OBJ scripts are fixed token sequences with embedded _Enter presses.
                // Options answer the prompt level they appear at, so moving a token across an
                // _Enter sends it to a different prompt.
                exportOptionsScript = "_ExportFileAs=_Binary _ExportUnfinishedObjects=_Yes _UseSimpleDialog=_No ";
                exportOptionsScript += "_Enter _PolygonDensity=0 ";
                exportOptionsScript += "_DetailedOptions _JaggedSeams=_No _PackTextures=_Yes _Refine=_No _SimplePlane=_Yes ";
                exportOptionsScript += "_AdvancedOptions _Angle=0 _AspectRatio=0 _Distance=0 _Density=0 _Grid=0 _MaxEdgeLength=0 _MinEdgeLength=0 _Enter _Enter";
            }
            else if (extension == "obj")
            {
                filterObjTypes.Add(ObjectType.Mesh);

                exportOptionsScript = @"_Geometry=_Mesh _EndOfLine=_LF _ExportRhinoObjectNames=_DoNotExportObjectNames _ExportRhinoGroupOrLayerNames=_DoNotExportGroupNames _ExportMeshTextureCoordinates=_Yes _ExportMeshVertexNormals=_Yes ";
                exportOptionsScript += "_NgonMode=_Preserve "; // Rhino V7 vs. 6
                exportOptionsScript += "_ExportMaterialDefinitions=_No _YUp=_No _WrapLongLines=_No _VertexWelding=_Unmodified _WritePrecision=10 _Enter _PolygonDensity=0 ";
                exportOptionsScript += "_DetailedOptions _JaggedSeams=_No _PackTextures=_Yes _Refine=_No _SimplePlane=_Yes ";
                exportOptionsScript += "_AdvancedOptions _Angle=0 _AspectRatio=0 _Distance=0 _Density=0 _Grid=0 _MaxEdgeLength=0 _MinEdgeLength=0 _Enter _Enter";
            }
            else if (extension == "stp" || extension == "step")
            {
                filterObjTypes.Add(ObjectType.Point);
                filterObjTypes.Add(ObjectType.Curve);
                filterObjTypes.Add(ObjectType.Surface);
                filterObjTypes.Add(ObjectType.Brep);

                // Step and Stp use a fixed schema and turn off parameter-space curves.
                exportOptionsScript = "_Schema _AP214AutomotiveDesign _ExportParameterSpaceCurves=_No _Enter";
            }
            else
            {
                // An extension that passes IsSupported but has no branch above still fails here.
                message = $"File type {extension} is not supported for export yet";
                logMessage.Error(message);
                return ExportStatus.Failure;
            }

            //filter the selected objects by geometry type
            var exportableObjectIds = new List<Guid>();
            foreach (var objid in obj_ids)
            {
                // One unknown id fails the whole call before the selection is touched, so the
                // document is left as it was.
                RhinoObject obj = doc.Objects.Find(objid);
                if (obj == null)
                {
                    message = $"Object {objid.ToString()} does not exist";
                    logMessage.Error(message);
                    return ExportStatus.Failure;
                }
                if (filterObjTypes.Contains(obj.ObjectType))
                {
                    exportableObjectIds.Add(objid);
                }
            }

            // Objects that exist but have unsupported types are skipped silently; if none remain
            // the result is Empty.
            if (exportableObjectIds.Count <= 0)
            {
                return ExportStatus.Empty;
            }

            // Redraw is turned off while the selection is changed and the export runs, and turned
            // back on afterwards.
            doc.Views.RedrawEnabled = false;
            // Export writes the current selection, so the selection is cleared first to make it
            // hold exactly the filtered ids.
            doc.Objects.UnselectAll();
            
            doc.Objects.Select(exportableObjectIds);

            string script = "-_Export _SaveSmall=_Yes _GeometryOnly=_No SaveTextures=_No _SavePlugInData=_No";

            // The quoted path comes after the fixed switches and before any format options.
            script = script + " \"" + filepath + "\"";

            //adds common options (geometry only, savesmall etc.)
            if (exportOptionsScript.Length > 0)
            {
                script = script + " " + exportOptionsScript;
            }

            // https://mcneel.myjetbrains.com/youtrack/issue/RH-26711
            // With it, you won't need the Application.Invoke. It'll be possible to do that work in main thread, thread-safe and without blocking UI mainloop.
            RhinoAppUtils.InvokeOnRhinoUiThread(() => RhinoApp.RunScript(script, EchoScriptOutput));

            // The selection is cleared and redraw turned back on only on this path; the early
            // returns above occur before either is changed.
            doc.Objects.UnselectAll();
            doc.Views.RedrawEnabled = true;

            // The end timestamp is recorded only for a completed export.
            logMessage.SetTimestampEnd();

            return ExportStatus.Success;
        }

        /// <summary>
        ///     Exporter responsibilities: Filter out objects. Set options in Rhino. Unselect all. Export using selection. Restore options in Rhino.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="ids"></param>
        /// <param name="filepath"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        public ExportStatus ExportObjects(RhinoDoc doc, IEnumerable<System.Guid> ids, string filepath, IRhObjectExporterOptions options, out string message)
        {
            message = null;

            using var logMessage = LogMessageCreator.Create("RhObjectExporterSingleton.ExportObjects");

            if (File.Exists(filepath))
            {
                message = $"File already exists: {filepath}";
                logMessage.Error(message);
                return ExportStatus.Failure;
            }

            // The format and the extension both come from the options, not from filepath, so the
            // file name's own extension is never examined here.
            ExportFormat format = options.GetExportFormat();
            string extension = options.GetFileExtension();

            // Uses the IsSupported override below, which accepts only geometry file formats.
            if (!IsSupported(format))
            {
                message = $"File type {extension} is not supported for export yet";
                logMessage.Error(message);
                return ExportStatus.Failure;
            }

            if (string.IsNullOrEmpty(extension))
            {
                message = $"Error getting file extension for {filepath}";
                logMessage.Error(message);
                return ExportStatus.Failure;
            }

            // For DWG/DXF the scheme named ElviDex is created, made current and then filled with
            // the user options. This has to happen before the export command, which asks for that
            // scheme by name.
            if (format == ExportFormat.FormatDxf || format == ExportFormat.FormatDwg)
            {
                // Make sure the layers list is empty
                RhinoAppUtils.InvokeOnRhinoUiThread(() => RhinoApp.RunScript("-_AcadSchemes _New ElviDex _Enter _Enter ", EchoScriptOutput));
                // Makes the freshly created scheme the active one.
                RhinoAppUtils.InvokeOnRhinoUiThread(() => RhinoApp.RunScript("-_AcadSchemes _Current ElviDex _Enter", EchoScriptOutput));
                // Pass in the exporter options
                var acadSchemeStr = $@"-_AcadSchemes _Edit ";
                // The user options go into the scheme edit command; GetRhinoExportCommand leaves
                // them out for these formats.
                acadSchemeStr += options.GetUserOptionsString();
                acadSchemeStr += $" _Enter _Enter";
                RhinoAppUtils.InvokeOnRhinoUiThread(() => RhinoApp.RunScript(acadSchemeStr, EchoScriptOutput));
            }

            //Filter the selected objects by geometry type - only supported geometries (Rhino objects types) are taken into account
            //for exporting the selection
            var exportableObjectIds = new List<Guid>();
            // The list of accepted types is read once and then checked against every object.
            var supportedRhinoObjectTypes = options.GetSupportedRhinoObjectTypes();
            foreach (var objid in ids)
            {
                RhinoObject obj = doc.Objects.Find(objid);
                if (obj == null)
                {
                    message = $"Object {objid.ToString()} does not exist";
                    logMessage.Error(message);
                    return ExportStatus.Failure;
                }
                if (supportedRhinoObjectTypes.Contains(obj.ObjectType))
                {
                    exportableObjectIds.Add(objid);
                }
            }

            // Unlike the other overload, an Empty result here also sets and logs a message.
            if (exportableObjectIds.Count == 0)
            {
                message = "No objects match the types supported by the selected export format.";
                logMessage.Error(message);
                return ExportStatus.Empty;
            }

            doc.Views.RedrawEnabled = false;
            doc.Objects.UnselectAll();

            doc.Objects.Select(exportableObjectIds);

            // Unlike the fixed script in the other overload, this command keeps plug-in data and
            // writes an explicit _SaveNotes switch.
            string script = options.GetRhinoExportCommand(filepath, saveSmall: true, geometryOnly: false, saveTextures: false, saveNotes: false, savePluginData: true);

            // The script is run through the Rhino UI thread, and the selection it depends on was
            // set up just before.
            RhinoAppUtils.InvokeOnRhinoUiThread(() => RhinoApp.RunScript(script, EchoScriptOutput));

            doc.Objects.UnselectAll();
            doc.Views.RedrawEnabled = true;

            logMessage.SetTimestampEnd();
            return ExportStatus.Success;
        }

        /// <summary>
        /// Accepts exactly the formats that ExportUtilities reports as geometry file formats.
        /// </summary>
        public override bool IsSupported(ExportFormat format)
        {
            if (ExportUtilities.IsGeometryFileFormat(format))
            {
                return true;
            }
            return false;
        }
    }
}
