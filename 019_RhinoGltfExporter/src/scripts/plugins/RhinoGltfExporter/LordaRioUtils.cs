/*
 * Writes a list of Rhino objects to a binary glTF file. It fixes the file name, logs the chosen
 * options and has a converter, resolved from the plug-in's container, turn the objects into one
 * geometry asset with an in-memory stream. That stream is gzipped if asked, then copied to disk.
 * Success is returned only after the file is written, while a null asset or a directory or write
 * error returns Failure. Last, it prints an S3 upload command line that matches the chosen
 * encoding.
 */
using Rhino.Commands;
using Rhino.DocObjects;
using ElviDex.Public.Assets;
using ElviDex.Public.Rhino.Assets;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace LordaRio
{
    /// <summary>
    /// Utility class for ElviDex glTF export
    /// </summary>
    public class LordaRioUtils
    {
        /// <summary>
        /// Export a list of Rhino objects to glTF
        /// </summary>
        /// <param name="rhinoObjects">List of objects</param>
        /// <param name="filepath">Output file path</param>
        /// <param name="opts">Export options</param>
        /// <returns>Success if all objects have been processed</returns>
        public static Result ExportObjects(List<RhinoObject> rhinoObjects, string filepath, ElviDexGltfExportOptions opts)
        {
            // Fix file name before proceeding
            if (opts.UseGltfv2 && Path.GetExtension(filepath).ToLowerInvariant() != ".glb")
            {
                // For glTF 2 the extension is forced to .glb, so model.gltf becomes model.glb in
                // the same folder; glTF 1 keeps the name as given.
                var fixedFilepath = Path.Combine(Path.GetDirectoryName(filepath), Path.GetFileNameWithoutExtension(filepath) + ".glb");
                Rhino.RhinoApp.WriteLine("##### glTF {0} binary export: using filename {1} instead of {2}", opts.UseGltfv2 ? "2.0" : "1.0", fixedFilepath, filepath);
                filepath = fixedFilepath;
            }

            Rhino.RhinoApp.WriteLine("##### glTF {0} binary export {2}to {1}", opts.UseGltfv2 ? "2.0" : "1.0", filepath, opts.UseGltfv1Extension ? "(ElviDex) " : "");
            Rhino.RhinoApp.WriteLine("Supported object types: {0} (including such objects contained in block instances)", opts.UseGltfv2 ? "mesh, surface, brep" : "mesh, surface, brep, curve, point, pointset");
            Rhino.RhinoApp.WriteLine("Object count: {0}", rhinoObjects.Count);
            Rhino.RhinoApp.WriteLine("Export material: {0}", opts.ExportMaterial);
            if (opts.MaterialSourceIsMaterial)
                Rhino.RhinoApp.WriteLine("Material source: Object material");
            else
                Rhino.RhinoApp.WriteLine("Material source: Object display color");
            Rhino.RhinoApp.WriteLine("GZip exported file: {0}", opts.ZipResultingFile);
            Rhino.RhinoApp.WriteLine("Export normals: {0}", opts.ExportNormals);
            Rhino.RhinoApp.WriteLine("Export texture coordinates: {0}", opts.ExportTextureCoordinates);
            Rhino.RhinoApp.WriteLine("Export vertex colors: {0}", opts.ExportVertexColors);
            Rhino.RhinoApp.WriteLine("Use object names: {0}", opts.UseObjectNames);
            Rhino.RhinoApp.WriteLine("Skip partially supported objects: {0}", opts.SkipPartiallySupportedObjects);

            // Reading Container initializes the plug-in's container on its first use.
            IRhObjectToGeometryAssetConverter converter = LordaRioPlugIn.Instance.Container.Resolve<IRhObjectToGeometryAssetConverter>();

            // combine geometry
            List<string> names = null;
            // The converter fills names through ref, and those entries are printed before the null
            // check, so they appear even when no asset comes back.
            IAssetGeometry assetGeometry = converter.CreateGeometryAssetFromRhinoObjects(
                rhinoObjects,
                opts.ExportMaterial,
                opts.MaterialSourceIsMaterial,
                opts.ExportNormals,
                opts.ExportTextureCoordinates,
                opts.ExportVertexColors,
                opts.UseObjectNames,
                opts.UseGltfv1Extension,
                opts.UseGltfv2,
                opts.SkipPartiallySupportedObjects,
                ref names);

            foreach (string name in names)
            {
                Rhino.RhinoApp.WriteLine(name);
            }

            if (null == assetGeometry)
                return Result.Failure;

            // Compress (optional)
            Stream stream = assetGeometry.Stream;
            // This is the size of the uncompressed asset stream.
            long originalSize = stream.Length;
            Rhino.RhinoApp.WriteLine("File size: {0}", originalSize);
            if (opts.ZipResultingFile)
            {
                var gzip = new MemoryStream();
                // leaveOpen is true so that disposing the GZipStream, which writes the final
                // compressed block, leaves the MemoryStream readable; its Length is complete only
                // after this using block ends.
                using (var result = new GZipStream(gzip, CompressionMode.Compress, true))
                {
                    // The source stream is rewound first, because its position may not be at the
                    // start.
                    stream.Seek(0, SeekOrigin.Begin);
                    stream.CopyTo(result);
                    stream.Flush();
                }

                // From here on the compressed MemoryStream is the stream that gets written.
                stream = gzip;
            }
            var encodedSize = stream.Length;
            if (opts.ZipResultingFile)
            {
                Rhino.RhinoApp.WriteLine("File size after gzipping: {0}", encodedSize);
            }

            // Create directory if it doesn't exist
            try
            {
                // CreateDirectory does nothing for a folder that already exists; any exception
                // ends the export with Failure.
                Directory.CreateDirectory(Path.GetDirectoryName(filepath));
            }
            catch (System.Exception ex)
            {
                Rhino.RhinoApp.WriteLine("Error creating directory {0}: {1}", Path.GetDirectoryName(filepath), ex.Message);
                return Result.Failure;
            }

            // Write to file
            try
            {
                // FileMode.Create overwrites an existing file with the same name.
                using (var file = File.Open(filepath, FileMode.Create))
                {
                    // Writing the compressed stream leaves its position at the end, so it must be
                    // rewound before copying.
                    stream.Seek(0, SeekOrigin.Begin);
                    stream.CopyTo(file);
                    stream.Flush();
                }
            }
            catch (System.Exception ex)
            {
                Rhino.RhinoApp.WriteLine("Error writing to file {0}: {1}", filepath, ex.Message);
                return Result.Failure;
            }

            Rhino.RhinoApp.WriteLine("Use this command line for upload to S3:");
            // The gzip content-encoding header is added only for zipped output so that clients
            // decompress it; the command uses the bare file name, so it must be run from the
            // output folder.
            if (opts.ZipResultingFile)
                Rhino.RhinoApp.WriteLine("aws s3 cp {0} s3://BUCKET_NAME/{0} --content-type model/gltf-binary --content-encoding gzip", Path.GetFileName(filepath));
            else
                Rhino.RhinoApp.WriteLine("aws s3 cp {0} s3://BUCKET_NAME/{0} --content-type model/gltf-binary", Path.GetFileName(filepath));

            return Result.Success;
        }
    }
}
