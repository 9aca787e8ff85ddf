namespace IxreNo
{
    using Rhino;
    using Rhino.DocObjects;
    using Rhino.Geometry;
    using ElviDex.Common.Container;
    using ElviDex.Public.Assets;
    using ElviDex.Public.Rhino.Assets;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;

    /// <summary>
    /// Runs one conversion end to end: import, bake each exportable object, build a glTF asset,
    /// optionally gzip it, then write it to disk. Returns false at the first failed step.
    /// </summary>
    internal class Converter : IConverter
    {
        /// <summary>
        /// Export the file described in <see cref="conversion"/>. The
        /// <see cref="conversion"/> just describes the export, the options for
        /// the actual exports are described by both <paramref name="optionsReader"/>
        /// as well as <paramref name="meshingSettingsReader"/>.
        /// </summary>
        /// <param name="conversion">
        /// Defines the input and output of the conversion including certain export <see cref="IConversion.MoveToOrigin"/>,
        /// <see cref="IConversion.ShiftX"/>, <see cref="IConversion.ShiftY"/> and <see cref="IConversion.ShiftZ"/>.
        /// </param>
        /// <param name="optionsReader">
        /// The reader for options to use when generating the mesh ("bake for export") for each
        /// Rhino object.
        /// </param>
        /// <param name="meshingSettingsReader">
        /// The reader for named <see cref="MeshingSettings"/>, which is set on the export options.
        /// </param>
        /// <param name="blockReplacementReader">
        /// The reader for block replacements.
        /// </param>
        /// <param name="messages">
        /// When defined, log messages are written to this list for logging.
        /// </param>
        /// <returns>
        /// <c>true</c> if the export succeeded. Please note that due to the way
        /// the Rhino SDK works, required for the decimation functionality, it's
        /// likely that you can not run several conversions per Rhino session,
        /// unfortunately.
        /// </returns>
        public bool Process(
            IConversion conversion,
            IBakeForExportOptionsReader optionsReader,
            IMeshingSettingsReader meshingSettingsReader,
            IBlockReplacementReader blockReplacementReader,
            ref List<string> messages)
        {
            // Creates the list so later Add calls need no null checks; the caller sees it through
            // the ref.
            if (messages == null)
            {
                messages = new List<string>();
            }

            var inputFileFullPath = Utilities.GuessFullInputFileName(conversion.InputFile, ref messages);
            if (inputFileFullPath == null)
            {
                return false;
            }

            if (!Utilities.CreateNewDocumentAndImportFile(inputFileFullPath))
            {
                messages.Add($"Could not import file {inputFileFullPath}");
                return false;
            }

            messages.Add($"Imported file {inputFileFullPath}");

            // Read after the import because the import creates a new document.
            var rhinoDoc = RhinoDoc.ActiveDoc;

            var exportableObjectContainer = new ExportableObjectContainer() as IExportableObjectContainer;

            var rhinoObjects = rhinoDoc.Objects.FindByFilter(
                new ObjectEnumeratorSettings
                {
                    NormalObjects = true,
                });

            // A null reader turns block replacement off.
            Utilities.InspectBlocksAndFilterExportableObjects(
                rhinoObjects,
                Transform.Identity,
                conversion.UseBlockReplacements ? blockReplacementReader : null,
                ref exportableObjectContainer);


            // Check if we're supposed to move the objects from somewhere else to the origin first.
            var translation = new Vector3d();
            if (conversion.MoveToOrigin)
            {
                var boundingBox = BoundingBox.Empty;
                foreach (var rhinoObject in rhinoObjects)
                {
                    boundingBox.Union(rhinoObject.Geometry.GetBoundingBox(true));
                }
                // Moves the bounding box minimum of all imported objects to the origin. For
                // example, a minimum of (10, 5, 2) gives (-10, -5, -2); the shifts are then added
                // on top.
                translation = new Vector3d(-1.0 * boundingBox.Min);
            }
            translation += new Vector3d(conversion.ShiftX, conversion.ShiftY, conversion.ShiftZ);

            // The new layer becomes current before baking, so objects added to the document from
            // here on land on it.
            rhinoDoc.Layers.SetCurrentLayerIndex(rhinoDoc.Layers.Add(), true);

            var meshRhinoObjects = new List<RhinoObject>();
            var nVertices = 0;
            var nFaces = 0;
            foreach (var exportableObject in exportableObjectContainer.ExportableObjects)
            {
                var subMessages = new List<string>();
                // The vertex and face counters add up across objects. The first failure stops the
                // whole conversion, after copying its sub-messages.
                if (!exportableObject.BakeForExport(
                        optionsReader, meshingSettingsReader, conversion, translation,
                        ref meshRhinoObjects, ref subMessages, ref nVertices, ref nFaces))
                {
                    messages.AddRange(subMessages);
                    var rhinoObject = exportableObject.Object;
                    messages.Add($"Could not bake exportable object {rhinoObject.Id.ToString()} of type {rhinoObject.ObjectType.ToString()}");
                    return false;
                }
                messages.AddRange(subMessages);
            }

            messages.Add($"Total number of exportable objects: {exportableObjectContainer.ExportableObjects.Count()}");
            messages.Add($"Total number of vertices/faces: {nVertices}/{nFaces}");

            var rhObjectToGeometryAssetConverter = IxreNoPlugIn.Instance.Container.Resolve<IRhObjectToGeometryAssetConverter>();
            // Only the material and normals flags come from the conversion; the other flags are
            // fixed.
            var geometryAsset = rhObjectToGeometryAssetConverter.CreateGeometryAssetFromRhinoObjects(
                meshRhinoObjects,
                conversion.ExportMaterial,
                false,
                conversion.ExportNormals,
                true, // Excel templates only support glTF
                false, // Excel templates only support glTF
                false, // Excel templates only support glTF
                false, // Excel templates only support glTF
                true, // Excel templates only support glTF
                true, // Required for geometry assets
                ref messages);
            if (geometryAsset == null)
            {
                return false;
            }

            var glbStream = geometryAsset.Stream;
            var length = glbStream.Length;
            messages.Add($"glTF size: {length}");

            if (conversion.ZipOutputFile)
            {
                var zippedStream = new MemoryStream();
                // leaveOpen keeps zippedStream usable after the GZipStream closes. Closing it
                // first writes the final gzip data, so the length read below is complete.
                using (var gzipStream = new GZipStream(zippedStream, CompressionMode.Compress, true))
                {
                    // The asset stream may not be at position zero, so it is rewound before
                    // copying.
                    glbStream.Seek(0, SeekOrigin.Begin);
                    glbStream.CopyTo(gzipStream);
                    glbStream.Flush();
                }

                glbStream = zippedStream;
            }
            var zippedLength = glbStream.Length;
            if (conversion.ZipOutputFile)
            {
                messages.Add($"glTF size after gzipping: {zippedLength}");
            }

            var outputFileName = conversion.OutputFile;
            // The check ignores case. Any other name gets ".gltf" added, even though the content
            // is binary: "model" becomes "model.gltf" and "model.obj" becomes "model.obj.gltf".
            if (!outputFileName.ToLowerInvariant().EndsWith(".glb") && !outputFileName.ToLowerInvariant().EndsWith(".gltf"))
            {
                messages.Add($"Appending file type \"gltf\" to output filename");
                outputFileName += ".gltf";
            }

            // Create the output directory, if it doesn't exist yet.
            try
            {
                // A bare file name has an empty directory part and is written to the current
                // directory. CreateDirectory would throw on an empty string.
                if (!string.IsNullOrEmpty(Path.GetDirectoryName(outputFileName)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(outputFileName));
                }
            }
            catch (Exception exception)
            {
                messages.Add($"Error creating directory {Path.GetDirectoryName(outputFileName)}: {exception.Message}");
                return false;
            }

            try
            {
                // FileMode.Create overwrites an existing file. The rewind is needed because
                // compression leaves the memory stream at its end.
                using (var fileStream = File.Open(outputFileName, FileMode.Create))
                {
                    glbStream.Seek(0, SeekOrigin.Begin);
                    glbStream.CopyTo(fileStream);
                    glbStream.Flush();
                }
            }
            catch (Exception exception)
            {
                messages.Add($"Error writing to file {outputFileName}: {exception.Message}");
                return false;
            }

            messages.Add("Use this command line for upload to S3:");
            if (conversion.ZipOutputFile)
            {
                // The gzip content encoding tells clients to decompress the file on download.
                messages.Add($"aws s3 cp {Path.GetFileName(outputFileName)} s3://BUCKET_NAME/{Path.GetFileName(outputFileName)} --content-type model/gltf-binary --content-encoding gzip");
            }
            else
            {
                messages.Add($"aws s3 cp {Path.GetFileName(outputFileName)} s3://BUCKET_NAME/{Path.GetFileName(outputFileName)} --content-type model/gltf-binary");
            }

            if (!conversion.KeepObjects)
            {
                // Only the baked meshes are removed; the imported objects stay in the document.
                rhinoDoc.Objects.Delete(meshRhinoObjects.Select(o => o.Id), true);
            }

            return true;
        }
    }
}
