using ElviDex.Public.Misc;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ElviDex.Public.Assets
{
    /// <summary>
    /// An asset: a stream with its content type, file ending and properties.
    /// </summary>
    public class Asset : PropertyList, IAsset
    {
        /// <param name="stream">The data of the asset.</param>
        /// <param name="contentType">The content type; if null, it is looked up from the preferred file ending.</param>
        /// <param name="preferredFileEnding">The file ending (e.g. "zip"); if empty, the default ending of the content type is used.</param>
        public Asset(Stream stream,
                     string contentType,
                     string preferredFileEnding,
                     IPropertyFactory propertyFactory,
                     ICultureInfoProvider cultureInfoProvider,
                     ElviDex.Common.Assets.IAssetUtilities assetUtilities,
                     IEnumerable<IProperty> props = null)
            : base(props, propertyFactory, cultureInfoProvider)
        {
            Stream = stream;
            AssetUtilities = assetUtilities;
            _PreferredFileEnding = string.IsNullOrEmpty(preferredFileEnding) ? null : preferredFileEnding.TrimStart('.');
            ContentType = contentType ?? (_PreferredFileEnding != null ? AssetUtilities?.ContentTypeFromFileName(_PreferredFileEnding) : null);
            FilenameBase = Guid.NewGuid().ToString();
        }

        private ElviDex.Common.Assets.IAssetUtilities AssetUtilities { get; }
        private string _PreferredFileEnding { get; }
        private string FilenameBase { get; set; }
        private List<string> Prefixes { get; } = new List<string>();
        private string ContentDispositionFilename { get; set; }

        public Stream Stream { get; }
        public long Size => Stream?.Length ?? 0;
        public string ContentType { get; protected set; }
        public string PreferredFileEnding => _PreferredFileEnding ?? AssetUtilities?.FileEndingFromContentType(ContentType);
        public bool HasFilenameBase { get; private set; }

        /// <summary>
        /// The prefixes, the file name base and the preferred file ending, e.g. "prefix_name.png".
        /// </summary>
        public string Filename
        {
            get
            {
                var name = string.Join("_", Prefixes.Concat(new[] { FilenameBase }));
                return string.IsNullOrEmpty(PreferredFileEnding) ? name : name + "." + PreferredFileEnding;
            }
        }

        public void SetFilenameBase(string filename)
        {
            FilenameBase = filename;
            HasFilenameBase = true;
        }

        public void AddPrefix(string prefix)
        {
            Prefixes.Add(prefix);
        }

        public void ClearPrefixes()
        {
            Prefixes.Clear();
        }

        public string ContentDispositionHeader => $"attachment; filename=\"{ContentDispositionFilename ?? Filename}\"";

        public void SetContentDispositionFilename(string fileName)
        {
            ContentDispositionFilename = fileName;
        }
    }
}
