/*
 * Runs a Rhino command that exports chosen objects to glTF: it first asks for export options, then
 * lets the user pick objects (accepting a preselection), then asks for a target file name and
 * passes the objects to LordaRioUtils.ExportObjects. The options object is the one held by the
 * plug-in singleton, so choices made here persist between runs and are also what the plug-in's
 * Save As export uses. The command cancels if picking or the file prompt is abandoned, and fails
 * rather than overwrite an existing file.
 */
using Rhino;
using Rhino.DocObjects;
using Rhino.Commands;
using Rhino.Input;
using Rhino.Input.Custom;
using System.Collections.Generic;
using Rhino.Geometry;
using Rhino.UI;
using Glib = LordaRio.Properties.Resources;
using System;
using System.IO.Compression;
using ElviDex.Public.Assets;
using System.Linq;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

namespace LordaRio
{
    /// <summary>
    /// Command for glTF export of selected objects.
    /// </summary>
    [Guid("a67a1dde-357c-4111-a7bd-15231d0c1783")]
    public class LordaRioCommand : Rhino.Commands.Command
    {
        /// <summary>
        /// Public constructor
        /// </summary>
        public LordaRioCommand()
        {
            Instance = this;
        }

        /// <summary>
        /// The only instance of this command.
        /// </summary>
        public static LordaRioCommand Instance
        {
            get; private set;
        }

        /// <summary>
        /// Returns the command name
        /// </summary>
        public override string EnglishName
        {
            // This is the name used to start the command at the Rhino prompt.
            get { return "sdGltfExporter"; }
        }

        /// <summary>
        /// Command
        /// </summary>
        /// <param name="doc">Rhino document</param>
        /// <param name="mode">Run mode</param>
        /// <returns>Command result</returns>
        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            // Load export options
            var exportOptions = LordaRioPlugIn.Instance.ExportOptions;
            // AskUser changes the shared plug-in options in place, so these answers carry over to
            // later exports.
            exportOptions.AskUser();

            // Select objects
            var go = new GetObject();
            go.SetCommandPrompt("Select objects for glTF export");
            go.GeometryFilter = ObjectType.Mesh | ObjectType.Surface | ObjectType.Brep | ObjectType.Curve | ObjectType.Point | ObjectType.PointSet | ObjectType.InstanceReference;
            go.GroupSelect = true;
            go.SubObjectSelect = false;
            go.EnableClearObjectsOnEntry(false);
            go.EnableUnselectObjectsOnExit(false);
            go.DeselectAllBeforePostSelect = false;

            bool bHavePreselectedObjects = false;
            while (true)
            {
                // GetMultiple(1, 0) needs at least one object and has no upper limit.
                GetResult res = go.GetMultiple(1, 0);
                if (res == GetResult.Option)
                {
                    // Preselection is switched off so the next GetMultiple waits for picks instead
                    // of returning immediately.
                    go.EnablePreSelect(false, true);
                    continue;
                }
                else if (res == GetResult.Object)
                {
                    // Preselected objects are kept, and the loop prompts again so more can be
                    // added; the loop ends only when objects are picked interactively.
                    if (go.ObjectsWerePreselected)
                    {
                        bHavePreselectedObjects = true;
                        go.EnablePreSelect(false, true);
                        continue;
                    }
                }
                else
                    return Result.Cancel;
                break;
            }

            // When a preselection occurred, every collected object is deselected and the views are
            // redrawn.
            if (bHavePreselectedObjects)
            {
                for (int i = 0; i < go.ObjectCount; i++)
                {
                    var obj = go.Object(i).Object();
                    if (null != obj)
                        obj.Select(false);
                }
                doc.Views.Redraw();
            }

            var objects = new List<RhinoObject>();
            for (int i = 0; i < go.ObjectCount; i++)
            {
                // References whose object cannot be resolved are skipped.
                var obj = go.Object(i).Object();
                if (null != obj)
                    objects.Add(obj);
            }

            // Select filename
            var fileName = RhinoGet.GetFileNameScripted(GetFileNameMode.Export, "ElviDex.glb");
            if (null == fileName || 0 == fileName.Length)
                return Result.Cancel;
            // The check is case-sensitive: "model.glb.3dm" becomes "model.glb", while "model.3dm"
            // becomes "model" with no extension.
            if (fileName.EndsWith(".3dm"))
                fileName = fileName.Substring(0, fileName.Length - 4); // Remove 3dm ending
            // An existing file at the resolved path is never overwritten; the command stops with
            // Failure instead.
            if (System.IO.File.Exists(fileName))
            {
                Rhino.RhinoApp.WriteLine("File exists, refusing to proceed.");
                return Result.Failure;
            }

            // Perform export
            return LordaRioUtils.ExportObjects(objects, fileName, exportOptions);
        }
    }
}
