/*
 * Helpers for the conversion: they locate input files by trying known extensions, parse RGB text,
 * open files in a new document and collect exportable geometry from nested blocks. During block
 * replacement, the walk asks the reader for a file, AttachDocumentAndGetReplacementBlock finds and
 * attaches that file, and the walk then descends into the attached definition instead of the
 * original.
 */
namespace IxreNo
{
    using OfficeOpenXml;
    using Rhino;
    using Rhino.Commands;
    using Rhino.Display;
    using Rhino.DocObjects;
    using Rhino.Geometry;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;

    internal static class Utilities
    {
        /// <summary>
        /// Extensions are tried in this order when the name as given does not exist, and the first
        /// existing file wins.
        /// </summary>
        private static List<string> FileExtensions = new List<string>
        {
            "dwg",
            "dxf",
            "3dm",
            "stp",
            "igs",
            "iges",
            "obj",
        };

        /// <summary>
        /// Returns the name unchanged if it exists. Otherwise, for C:\m\part it checks part.dwg,
        /// then part.dxf, part.3dm and so on, returning the first hit or null; messages are only
        /// added when the plain name is missing.
        /// </summary>
        public static string GuessFullInputFileName(string filename, ref List<string> messages)
        {
            var inputFile = new FileInfo(filename);
            if (inputFile.Exists)
            {
                return filename;
            }
            messages.Add($"File {filename} does not exist, trying common extensions");
            foreach (var ext in FileExtensions)
            {
                var inputFileWithExt = $"{filename}.{ext}";
                inputFile = new FileInfo(inputFileWithExt);
                if (inputFile.Exists)
                {
                    messages.Add($"Found file {inputFileWithExt}");
                    return inputFileWithExt;
                }
            }

            messages.Add($"Could not find a file based on {filename}");
            return null;
        }

        /// <summary>
        /// Accepts text such as "(255, 128, 0)": the parentheses are stripped and exactly three
        /// comma-separated integers are required. On any mismatch it returns false and leaves color
        /// white.
        /// </summary>
        public static bool ColorFromRgbString(string rgbString, out Color color)
        {
            color = Color.White;
            if (!rgbString.StartsWith("(") || !rgbString.EndsWith(")"))
            {
                return false;
            }
            rgbString = rgbString.Substring(1, rgbString.Length - 2);
            var parts = rgbString.Split(',');
            if (parts.Count() != 3)
            {
                return false;
            }
            int red;
            int green;
            int blue;
            if (!Int32.TryParse(parts[0], out red) ||
                !Int32.TryParse(parts[1], out green) ||
                !Int32.TryParse(parts[2], out blue))
            {
                return false;
            }
            color = Color.FromArgb(red, green, blue);
            return true;
        }

        public static InstanceDefinition AttachDocumentAndGetReplacementBlock(string filebasepath, string blockname)
        {
            var messages = new List<string>();
            var filename = GuessFullInputFileName(filebasepath, ref messages);
            messages.ForEach(m => RhinoApp.WriteLine(m));
            if (filename == null)
            {
                return null;
            }
            // The replacement is looked up under the file name and the block name, e.g. "chair.3dm
            // : Leg". An existing match is reused, so the file is attached only once.
            var replacementBlockName = $"{Path.GetFileName(filename)} : {blockname}";
            var replacementIdef = RhinoDoc.ActiveDoc.InstanceDefinitions.Find(replacementBlockName);
            if (replacementIdef != null)
            {
                return replacementIdef;
            }

            // Attaches the file to a worksession by script and then looks the name up again; the
            // result is null if the script fails or the name is still not found.
            if (!RhinoApp.RunScript($"-_Worksession _Attach \"{filename}\" _Enter _Enter", true))
            {
                return null;
            }
            replacementIdef = RhinoDoc.ActiveDoc.InstanceDefinitions.Find(replacementBlockName);

            return replacementIdef;
        }

        public static bool CreateNewDocumentAndImportFile(string filepath)
        {
            RhinoDoc.Create(null);
            var success = RhinoApp.RunScript($"-_Open \"{filepath}\" _Enter", true);

            return success;
        }

        public static void InspectBlocksAndFilterExportableObjects(
            IEnumerable<RhinoObject> rhinoObjects,
            Transform transform,
            IBlockReplacementReader blockReplacementReader,
            ref IExportableObjectContainer exportableObjectContainer)
        {
            // Meshes, breps and surfaces are kept with the transform accumulated so far, and all
            // other object types except block references are skipped.
            foreach (var rhinoObject in rhinoObjects)
            {
                if ((rhinoObject.ObjectType == ObjectType.Mesh) ||
                    (rhinoObject.ObjectType == ObjectType.Brep) ||
                    (rhinoObject.ObjectType == ObjectType.Surface))
                {
                    exportableObjectContainer.AddExportableObject(rhinoObject, transform);
                }
                else if (rhinoObject.ObjectType == ObjectType.InstanceReference)
                {
                    var instanceObject = rhinoObject as InstanceObject;
                    // Composes the parent transform with this reference's own transform, so
                    // nesting adds up: a block at (10,0,0) holding one at (0,5,0) gives that inner
                    // block's geometry a translation of (10,5,0).
                    var newTransform = Transform.Multiply(transform, instanceObject.InstanceXform);
                    var instanceDef = instanceObject.InstanceDefinition;

                    if (blockReplacementReader != null)
                    {
                        var replacementFileName = blockReplacementReader.ReplacementForBlockName(instanceDef.Name);
                        if (replacementFileName != null)
                        {
                            RhinoApp.WriteLine($"Trying to replace block definition {instanceDef.Name} using version from file {replacementFileName}");
                            var replacementIdef = AttachDocumentAndGetReplacementBlock(replacementFileName, instanceDef.Name);
                            if (replacementIdef != null)
                            {
                                RhinoApp.WriteLine($"Found replacement block definition {replacementIdef.Name}");
                                instanceDef = replacementIdef;
                            }
                            else
                            {
                                RhinoApp.WriteLine($"Did NOT find replacement block definition for {instanceDef.Name}");
                            }
                        }
                    }

                    // Recurses into the chosen definition with the composed transform, passing the
                    // same container so that every level adds to one collection.
                    InspectBlocksAndFilterExportableObjects(
                        new List<RhinoObject>(instanceDef.GetObjects()),
                        newTransform,
                        blockReplacementReader,
                        ref exportableObjectContainer);
                }
            }
        }

        /// <summary>
        /// Gets the relative path based on two absolute paths.
        /// </summary>
        /// <param name="fullPath">The input absolute path.</param>
        /// <param name="basePath">The base absolute path.</param>
        /// <param name="returnUrl">Whether the returned path is a URL path.</param>
        /// <returns>Returns the relative path.</returns>
        public static string GetRelativePath(string fullPath, string basePath, bool returnUrl = true)
        {
            if (fullPath == null || basePath == null)
            {
                return null;
            }

            // The trailing backslash makes Uri treat the base as a directory; without it, the
            // result would be relative to the parent folder.
            if (!basePath.EndsWith("\\"))
            {
                basePath += "\\";
            }

            var pathUri = new Uri(basePath);
            var fileFullPathUri = new Uri(fullPath);

            // For example, base C:\out and full path C:\out\tex\a.png give tex/a.png, or tex\a.png
            // when returnUrl is false.
            var relativeUri = pathUri.MakeRelativeUri(fileFullPathUri);

            if (returnUrl == true)
            {
                return relativeUri.ToString();
            }

            return relativeUri.ToString().Replace("/", "\\");
        }
    }
}
