/*
 * Declares an asset as a property list carrying a content stream with its size, filename, content
 * type and preferred file ending. It also has methods to set a filename base, add or clear
 * prefixes, and set the filename used in the content-disposition header.
 */
using System.IO;
using ElviDex.Public.Misc;

namespace ElviDex.Public.Assets
{
    public interface IAsset : IPropertyList
    {
        Stream Stream { get; }
        long Size { get; }
        string Filename { get; }
        void SetFilenameBase(string filename);
        bool HasFilenameBase { get; }
        string ContentType { get; }
        string PreferredFileEnding { get; }
        void AddPrefix(string prefix);
        void ClearPrefixes();
        /// <summary>
        /// Creates a content-disposition header for this asset.
        /// </summary>
        string ContentDispositionHeader { get; }
        void SetContentDispositionFilename(string fileName);
    }
}
