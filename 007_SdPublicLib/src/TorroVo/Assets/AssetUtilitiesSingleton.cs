/*
 * Translates between file extensions and MIME types for file assets, and adds gzip, bitmap
 * encoding and text decoding helpers for asset streams. Two separate tables drive the lookups. The
 * first is an instance dictionary from extension to content type, filled by the constructor and
 * read only by ContentTypeFromFileName and FileEndingFromContentType. The second is a static list
 * of content type records in which alias MIME types name a main MIME type.
 * FileEndingFromContentType consults the dictionary first and falls back to the static list, and
 * the remaining methods share no state, so beyond construction no call order is needed.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using ElviDex.Common.Asset;
using ElviDex.Common.Assets;

namespace ElviDex.Public.Assets
{
    /// <summary>
    /// <para>Asset utility class.</para>
    /// </summary>
    public class AssetUtilitiesSingleton : IAssetUtilities
    {
        /// <summary>
        /// Keys are lowercase extensions without the dot, matching what ContentTypeFromFileName
        /// derives, and a repeated key would make Add throw. Several keys share one value (svg and
        /// svgz, jpg and jpeg), so the reverse lookup in FileEndingFromContentType can only return
        /// one of them.
        /// </summary>
        public AssetUtilitiesSingleton()
        {
            this.DictFileTypeToContentType = new Dictionary<string, string>();
            this.DictFileTypeToContentType.Add("svg", "image/svg+xml");
            this.DictFileTypeToContentType.Add("svgz", "image/svg+xml");
            this.DictFileTypeToContentType.Add("jpg", "image/jpeg");
            this.DictFileTypeToContentType.Add("jpeg", "image/jpeg");
            this.DictFileTypeToContentType.Add("png", "image/png");
            this.DictFileTypeToContentType.Add("gif", "image/gif");
            this.DictFileTypeToContentType.Add("bmp", "image/bmp");
            this.DictFileTypeToContentType.Add("tif", "image/tif");
            this.DictFileTypeToContentType.Add("tiff", "image/tiff");
            this.DictFileTypeToContentType.Add("gltf", "gltf+json");
            this.DictFileTypeToContentType.Add("glb", "application/octet-stream");
            this.DictFileTypeToContentType.Add("bin", "application/octet-stream");
            this.DictFileTypeToContentType.Add("3dm", "x-world/x-3dmf");
            this.DictFileTypeToContentType.Add("dxf", "application/dxf");
            this.DictFileTypeToContentType.Add("dwg", "application/dwg");
            this.DictFileTypeToContentType.Add("pdf", "application/pdf");
            this.DictFileTypeToContentType.Add("stl", "application/sla");
            this.DictFileTypeToContentType.Add("stp", "application/step");
            this.DictFileTypeToContentType.Add("step", "application/step");
            this.DictFileTypeToContentType.Add("igs", "application/iges");
            this.DictFileTypeToContentType.Add("iges", "application/iges");
            this.DictFileTypeToContentType.Add("obj", "application/wavefront-obj");
            this.DictFileTypeToContentType.Add("txt", "text/plain");
            this.DictFileTypeToContentType.Add("mtl", "text/plain");
            this.DictFileTypeToContentType.Add("g", "text/plain");
            this.DictFileTypeToContentType.Add("gcode", "text/plain");
            this.DictFileTypeToContentType.Add("glsl", "text/plain");
            this.DictFileTypeToContentType.Add("csv", "text/csv");
            this.DictFileTypeToContentType.Add("xml", "application/xml");
            this.DictFileTypeToContentType.Add("json", "application/json");
            this.DictFileTypeToContentType.Add("ifc", "application/x-step");
            this.DictFileTypeToContentType.Add("ifcxml", "application/xml");
            this.DictFileTypeToContentType.Add("ifczip", "application/zip");
        }

        public bool CheckURLValidHttp(string source)
        {
            Uri uriResult;
            return Uri.TryCreate(source, UriKind.Absolute, out uriResult)
                   && (uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps);
        }

        public bool CheckURLValidS3(string source)
        {
            Uri uriResult;
            return Uri.TryCreate(source, UriKind.Absolute, out uriResult)
                   && uriResult.Scheme.ToLower() == "s3";
        }

        public string ContentTypeFromFileName(string fileNameOrType, string defaultContentType = null)
        {
            // Get the file type from the passed file name
            string[] arrStr = fileNameOrType.Split('.');
            // The last dot-separated part is the type, so "scan.v2.PNG" gives "png" and a bare
            // "png" gives itself. A trailing dot yields an empty type and so the default, and a
            // null argument throws at Split. Matching uses the constructor's dictionary only, e.g.
            // "model.GLTF" gives "gltf+json".
            string fileType = arrStr[arrStr.Length - 1].ToLowerInvariant();

            // Keys are unique, so at most one pair matches.
            var l = DictFileTypeToContentType.Where(o => o.Key == fileType);
            if (l.Count() > 0)
            {
                return l.First().Value;
            }

            return defaultContentType;
        }

        public string FileEndingFromContentType(string contentType, string defaultFileEnding = null)
        {
            // Exact, case-sensitive match on the dictionary's values; when several extensions
            // share the value, First takes whichever the dictionary enumerates first.
            var l = DictFileTypeToContentType.Where(o => o.Value == contentType);
            if (l.Count() > 0)
            {
                return l.First().Key;
            }

            // Types absent from the dictionary's values, or carrying parameters, go to the static
            // list, which strips parameters and lowercases: "model/stl" gives "stl", and
            // "image/png; q=1" gives "png". Unknown types return defaultFileEnding.
            return ContentTypeDataFromMimeType(contentType)?.FileExtension ?? defaultFileEnding;
        }

        private Dictionary<string, string> DictFileTypeToContentType { get; set; }

        /// <summary>
        /// The content types of file assets: for each kind of file its main MIME type with the name users see, then the
        /// other MIME types it is sent under (without a name, naming the main one).
        /// </summary>
        private static readonly List<FileAssetContentTypeData> ContentTypeData = new List<FileAssetContentTypeData>
        {
            new FileAssetContentTypeData("image/bmp", "bmp", "Bitmap"),
            new FileAssetContentTypeData("image/gif", "gif", "GIF"),
            new FileAssetContentTypeData("image/jpeg", "jpg", "JPEG"),
            new FileAssetContentTypeData("image/jpeg", "jpeg", "", "image/jpeg"),
            new FileAssetContentTypeData("image/png", "png", "PNG"),
            new FileAssetContentTypeData("image/tiff", "tiff", "TIFF"),
            new FileAssetContentTypeData("image/tif", "tif", "", "image/tiff"),
            new FileAssetContentTypeData("image/svg+xml", "svg", "SVG"),
            new FileAssetContentTypeData("text/plain", "txt", "Text"),
            new FileAssetContentTypeData("text/csv", "csv", "CSV"),
            new FileAssetContentTypeData("application/json", "json", "JSON"),
            new FileAssetContentTypeData("application/xml", "xml", "XML"),
            new FileAssetContentTypeData("text/xml", "xml", "", "application/xml"),
            new FileAssetContentTypeData("application/x-step", "ifc", "IFC"),
            new FileAssetContentTypeData("application/pdf", "pdf", "PDF"),
            new FileAssetContentTypeData("application/postscript", "eps", "PostScript"),
            new FileAssetContentTypeData("application/ai", "ai", "Adobe Illustrator"),
            new FileAssetContentTypeData("application/zip", "zip", "ZIP"),
            new FileAssetContentTypeData("application/3dm", "3dm", "Rhino 3D"),
            new FileAssetContentTypeData("x-world/x-3dmf", "3dm", "", "application/3dm"),
            new FileAssetContentTypeData("model/vnd.3dm", "3dm", "", "application/3dm"),
            new FileAssetContentTypeData("application/3ds", "3ds", "3D Studio"),
            new FileAssetContentTypeData("application/dxf", "dxf", "DXF"),
            new FileAssetContentTypeData("image/vnd.dxf", "dxf", "", "application/dxf"),
            new FileAssetContentTypeData("application/dwg", "dwg", "DWG"),
            new FileAssetContentTypeData("image/vnd.dwg", "dwg", "", "application/dwg"),
            new FileAssetContentTypeData("application/dgn", "dgn", "MicroStation"),
            new FileAssetContentTypeData("application/fbx", "fbx", "FBX"),
            new FileAssetContentTypeData("application/wavefront-obj", "obj", "OBJ"),
            new FileAssetContentTypeData("model/obj", "obj", "", "application/wavefront-obj"),
            new FileAssetContentTypeData("application/sla", "stl", "STL"),
            new FileAssetContentTypeData("model/stl", "stl", "", "application/sla"),
            new FileAssetContentTypeData("application/step", "stp", "STEP"),
            new FileAssetContentTypeData("model/step", "stp", "", "application/step"),
            new FileAssetContentTypeData("application/step", "step", "", "application/step"),
            new FileAssetContentTypeData("model/iges", "igs", "IGES"),
            new FileAssetContentTypeData("application/iges", "igs", "", "model/iges"),
            new FileAssetContentTypeData("model/iges", "iges", "", "model/iges"),
            new FileAssetContentTypeData("model/3mf", "3mf", "3MF"),
            new FileAssetContentTypeData("application/amf", "amf", "AMF"),
            new FileAssetContentTypeData("application/off", "off", "OFF"),
            new FileAssetContentTypeData("application/ply", "ply", "PLY"),
            new FileAssetContentTypeData("application/skp", "skp", "SketchUp"),
            new FileAssetContentTypeData("application/slc", "slc", "SLC"),
            new FileAssetContentTypeData("application/vda", "vda", "VDA-FS"),
            new FileAssetContentTypeData("gltf+json", "gltf", "glTF"),
            new FileAssetContentTypeData("model/gltf+json", "gltf", "", "gltf+json"),
            new FileAssetContentTypeData("model/gltf-binary", "glb", "glTF binary"),
            new FileAssetContentTypeData("application/octet-stream", "bin", ""),
        };

        /// <summary>
        /// Also one of the two values IsBinaryContentType recognizes, alongside
        /// "binary/octet-stream".
        /// </summary>
        public string GenericBinaryContentType => "application/octet-stream";

        /// <summary>
        /// Returns the static list itself, alias records included, so callers see every listed MIME
        /// type and not only the main ones.
        /// </summary>
        public IEnumerable<IFileAssetContentTypeData> GetSupportedContentTypeData() => ContentTypeData;

        public IFileAssetContentTypeData ContentTypeDataFromMimeType(string mimeType) => FindContentTypeData(mimeType);

        private FileAssetContentTypeData FindContentTypeData(string mimeType)
        {
            // Parameters after ';' are dropped and the rest trimmed and lowercased, so "Image/PNG;
            // q=1" looks up "image/png". A null argument gives null, which matches no record. The
            // first record wins, so "application/step", which appears twice, resolves to the stp
            // record.
            var mediaType = mimeType?.Split(';')[0].Trim().ToLowerInvariant();
            return ContentTypeData.FirstOrDefault(d => d.MIMEType == mediaType);
        }

        public IFileAssetContentTypeData ContentTypeDataFromFileName(string fileNameOrExtension)
        {
            // The extension is the last dot-separated part, trimmed and lowercased ("drawing.DXF "
            // gives "dxf"). For each extension listed more than once the main record comes first,
            // so "dxf" returns "application/dxf" rather than "image/vnd.dxf". "tif" exists only as
            // an alias and returns "image/tif", whose main type is "image/tiff".
            var extension = fileNameOrExtension?.Split('.').Last().Trim().ToLowerInvariant();
            return ContentTypeData.FirstOrDefault(d => d.FileExtension == extension);
        }

        public IFileAssetContentTypeData ContentTypeDataFromFileNameAndMimeType(string fileNameOrExtension, string mimeType)
        {
            var extension = fileNameOrExtension?.Split('.').Last().Trim().ToLowerInvariant();
            var mediaType = mimeType?.Split(';')[0].Trim().ToLowerInvariant();
            // Both parts must match, which is how an alias record is reached: ("a.stp",
            // "model/step") returns the record whose main type is "application/step", while the
            // extension-only lookup returns the main record.
            return ContentTypeData.FirstOrDefault(d => d.FileExtension == extension && d.MIMEType == mediaType);
        }

        /// <summary>
        /// The content type by the name users see, alone or as the file inputs' menus show it ("DXF files (*.dxf)").
        /// </summary>
        public IFileAssetContentTypeData ContentTypeDataFromUIFriendlyName(string name)
        {
            // Records with an empty name (aliases and the octet-stream entry) are skipped, so only
            // main records can match. Comparison is case-sensitive: "DXF" and "DXF files (*.dxf)"
            // match, "dxf" does not.
            return ContentTypeData.FirstOrDefault(d => !string.IsNullOrEmpty(d.UserFriendlyUIName) &&
                (d.UserFriendlyUIName == name || $"{d.UserFriendlyUIName} files (*.{d.FileExtension})" == name));
        }

        public IEnumerable<string> AlternativeContentTypes(string contentType, bool includeGiven = false)
        {
            return AlternativeContentTypes(new[] { contentType }, includeGiven);
        }

        public IEnumerable<string> AlternativeContentTypes(IEnumerable<string> contentTypes, bool includeGiven = false)
        {
            var result = new List<string>();
            foreach (var contentType in contentTypes)
            {
                if (includeGiven)
                    result.Add(contentType);
                // The main type is found with the normalized lookup. An unknown type yields null,
                // which no record's MainMIMEType equals, so it contributes nothing except itself
                // when includeGiven is set.
                var main = FindContentTypeData(contentType)?.MainMIMEType;
                // Every record sharing the main type is added except those whose MIMEType equals
                // the given string as passed, unnormalized. Example: "image/vnd.dxf" has main
                // "application/dxf", so it yields "application/dxf"; "application/step" yields
                // "model/step" and skips both of its own records.
                result.AddRange(ContentTypeData.Where(d => d.MainMIMEType == main && d.MIMEType != contentType).Select(d => d.MIMEType));
            }
            // Distinct removes repeats across inputs and between given and derived types, e.g.
            // "application/iges" reaches "model/iges" through two records.
            return result.Distinct();
        }

        /// <summary>
        /// Derives a content type from the file name's extension and returns it only when that type
        /// is in acceptedContentTypes; otherwise null. The given contentType is not inspected for
        /// being generic: it only decides whether reason is set.
        /// </summary>
        public string FixGenericContentType(string contentType, string fileName, IEnumerable<string> acceptedContentTypes, out string reason)
        {
            reason = null;
            // A name without a dot, including a bare extension like "stl", gets no lookup and so
            // returns null.
            var data = string.IsNullOrEmpty(fileName) || !fileName.Contains('.') ? null : ContentTypeDataFromFileName(fileName);
            // Only the first record for the extension is tried: for "part.stl" that is
            // "application/sla", so an accepted list holding only "model/stl" gives null.
            if (data == null || !acceptedContentTypes.Contains(data.MIMEType))
                return null;
            // The comparison drops parameters but keeps case, so "Application/SLA" with "part.stl"
            // still sets reason. A null contentType returns the derived type with reason left
            // null.
            if (contentType != null && contentType.Split(';')[0].Trim() != data.MIMEType)
                reason = $"The content type {contentType} was replaced by {data.MIMEType}, which the file name {fileName} says.";
            return data.MIMEType;
        }

        private class FileAssetContentTypeData : IFileAssetContentTypeData
        {
            public FileAssetContentTypeData(string mimeType, string fileExtension, string userFriendlyUIName, string mainMIMEType = null)
            {
                MIMEType = mimeType;
                // Main records pass no main type and so point at themselves;
                // AlternativeContentTypes groups records by this value.
                MainMIMEType = mainMIMEType ?? mimeType;
                FileExtension = fileExtension;
                UserFriendlyUIName = userFriendlyUIName;
            }

            public string MIMEType { get; }
            public string FileExtension { get; }
            public string UserFriendlyUIName { get; }
            public string MainMIMEType { get; }
        }

        /// <summary>
        /// True for the content types that only say "binary data" and tell nothing about the format.
        /// </summary>
        public bool IsBinaryContentType(string contentType)
        {
            // Normalized the same way as FindContentTypeData; null gives false.
            var mediaType = contentType?.Split(';')[0].Trim().ToLowerInvariant();
            return mediaType == "application/octet-stream" || mediaType == "binary/octet-stream";
        }

        public string GZIP { get { return "gzip"; } }

        /// <summary>
        /// Rewinds the input first so the whole stream is compressed whatever its position, which
        /// needs a seekable stream. leaveOpen is true, so disposing the GZipStream writes the gzip
        /// footer without closing the result. The result is rewound only after that dispose, ready
        /// to read, and the caller owns both streams.
        /// </summary>
        public MemoryStream GzipCompress(Stream stream)
        {
            var compressed = new MemoryStream();
            stream.Seek(0, SeekOrigin.Begin);
            using (var gzip = new System.IO.Compression.GZipStream(compressed, System.IO.Compression.CompressionMode.Compress, true))
            {
                stream.CopyTo(gzip);
            }
            compressed.Seek(0, SeekOrigin.Begin);
            return compressed;
        }

        /// <summary>
        /// Unlike compression, the input is read from its current position and not rewound, and
        /// leaveOpen keeps it open for the caller. The whole output is buffered in memory and
        /// returned rewound.
        /// </summary>
        public Stream GzipDecompress(Stream stream)
        {
            var decompressed = new MemoryStream();
            using (var gzip = new System.IO.Compression.GZipStream(stream, System.IO.Compression.CompressionMode.Decompress, true))
            {
                gzip.CopyTo(decompressed);
            }
            decompressed.Seek(0, SeekOrigin.Begin);
            return decompressed;
        }

        /// <summary>
        /// Check if Gzip can be applied to a content type.
        /// </summary>
        public bool UseGzipCompressionForContentType(string contentType)
        {
            // Case-sensitive prefix test: every "image/" type, svg included, is left uncompressed
            // and all others are compressed. A null content type throws.
            if (contentType.StartsWith("image/"))
                return false;
            return true;
        }

        private ImageCodecInfo GetEncoder(ImageFormat format)
        {
            // Linear search of the installed encoders by format GUID; null when the platform has
            // no encoder for the format.
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageEncoders();
            foreach (ImageCodecInfo codec in codecs)
            {
                if (codec.FormatID == format.Guid)
                {
                    return codec;
                }
            }
            return null;
        }

        /// <summary>
        /// Encodes the bitmap into stream at its current position with the given quality, returning
        /// false when no encoder exists or Save throws.
        /// </summary>
        public bool BitmapToStreamVariableQuality(Stream stream, System.Drawing.Bitmap bmp, ImageFormat format, long quality = 100)
        {
            ImageCodecInfo imageCodecInfo = GetEncoder(format);

            if (imageCodecInfo == null)
                return false;

            // Clamps to 0..100: 150 becomes 100, -5 becomes 0.
            quality = Math.Min(quality, 100);
            quality = Math.Max(quality, 0);

            System.Drawing.Imaging.Encoder myEncoder =
                System.Drawing.Imaging.Encoder.Quality;
            EncoderParameters myEncoderParameters = new EncoderParameters(1);
            // quality is a long, which selects the EncoderParameter overload storing a 64-bit
            // value.
            EncoderParameter myEncoderParameter = new EncoderParameter(myEncoder, quality);
            myEncoderParameters.Param[0] = myEncoderParameter;

            // ret stays false if Save throws; the exception itself is discarded.
            bool ret = false;
            try
            {
                bmp.Save(stream, imageCodecInfo, myEncoderParameters);
                ret = true;
            }
            catch
            {
            }

            return ret;
        }

        /// <summary>
        /// Buffers the whole stream, closes it, and decodes it as text. The charset comes from the
        /// content type, else from the first "charset=" in the body, else UTF-8 is used. errMsg is
        /// reset to an empty string and filled only when UTF-8 is used as a fallback.
        /// </summary>
        public string DecodeStreamData(Stream responseStream, string contentType, ref string errMsg)
        {
            errMsg = "";

            string charset = null;
            if (contentType != null && contentType.Length > 0)
            {
                var pos = contentType.IndexOf("charset=");
                if (pos != -1)
                {
                    // Everything after "charset=" is taken, so "text/html; charset=ISO-8859-1"
                    // gives "ISO-8859-1"; a following parameter would remain part of the name
                    // passed to GetEncoding.
                    charset = contentType.Substring(pos + 8);
                }
            }

            // Writing everything into a stream and performing I/O on a string is bloody slow.
            // Writing into a stream, performing I/O on a byte array - much faster

            var buffer = new byte[1024];
            var ms = new MemoryStream();
            // Copies in 1024-byte chunks until Read returns 0, so the body is fully in memory and
            // can be read twice: once to look for a charset, once to decode.
            int read = responseStream.Read(buffer, 0, buffer.Length);
            while (read > 0)
            {
                ms.Write(buffer, 0, read);
                read = responseStream.Read(buffer, 0, buffer.Length);
            }

            // The caller's stream is closed here and cannot be reused afterwards.
            responseStream.Close();

            if (charset == null)
            {
                ms.Seek(0, System.IO.SeekOrigin.Begin);
                // ASCII is enough to find "charset=" and the name that follows; bytes outside
                // ASCII are replaced, which does not affect the search.
                string strContent = new StreamReader(ms, System.Text.Encoding.ASCII).ReadToEnd();

                if (strContent != null && strContent.Length > 0)
                {
                    int iPos = strContent.IndexOf("charset=");
                    int iPosEnd = -1;
                    if (iPos != -1)
                    {
                        // Skips the eight characters of "charset=" and an opening quote if
                        // present.
                        int iStart = iPos + 8;
                        if (iStart < strContent.Length && strContent[iStart] == '"')
                            iStart++;
                        iPosEnd = strContent.IndexOf("\"", iStart);
                        // Without a later double quote the charset stays null and UTF-8 is used.
                        if (iPosEnd != -1)
                        {
                            // The length includes the closing quote, which TrimEnd then strips.
                            // Example: <meta charset="utf-8"> puts iStart at 'u' and iPosEnd at
                            // the closing quote, giving utf-8" and then utf-8. content="text/html;
                            // charset=windows-1252" gives windows-1252.
                            charset = strContent.Substring(iStart, iPosEnd - iStart + 1);
                            charset = charset.TrimEnd(new char[]{ '>', '"' });
                        }
                    }
                }
            }

            System.Text.Encoding encoding = null;
            if (charset == null)
            {
                encoding = System.Text.Encoding.UTF8;
                // errMsg is only informational here; the decoded text is still returned.
                errMsg = "Charset not defined, defaulting to UTF8 encoding.";
            }
            else
            {
                try
                {
                    // Throws for names the runtime does not know; the catch falls back to UTF-8
                    // and records the name and message.
                    encoding = System.Text.Encoding.GetEncoding(charset);
                }
                catch (Exception e)
                {
                    errMsg = "Exception in GetEncoding for " + charset + ", defaulting to UTF8: " + e.Message;
                    encoding = System.Text.Encoding.UTF8;
                }
            }

            // Rewinds because the copy loop, or the charset search, left ms at its end.
            ms.Seek(0, System.IO.SeekOrigin.Begin);
            // StreamReader still honors a byte order mark at the start of the data, which
            // overrides the chosen encoding.
            return new StreamReader(ms, encoding).ReadToEnd();
        }
    }
}
