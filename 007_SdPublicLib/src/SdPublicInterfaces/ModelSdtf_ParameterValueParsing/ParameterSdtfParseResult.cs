/*
 * Holds a parsed parameter argument: either an asset reference (ID or URL, with an optional chunk
 * ID and name) or a plain value. The presence flags come from null checks, and Equals compares all
 * four strings ordinally.
 */
using System;
using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.Public.Model.ParameterValueParsing
{
    public class ParameterSdtfParseResult : IParameterSdtfParseResult, IEquatable<IParameterSdtfParseResult>
    {
        /// <summary>
        /// Asset form; Value stays null, so HasValue is false.
        /// </summary>
        public ParameterSdtfParseResult(
            string assetIdOrUrl, string chunkId, string chunkName)
        {
            AssetIdOrUrl = assetIdOrUrl;
            ChunkId = chunkId;
            ChunkName = chunkName;
        }

        /// <summary>
        /// Value form; the three asset fields stay null.
        /// </summary>
        public ParameterSdtfParseResult(
            string value)
        {
            Value = value;
        }


        public string AssetIdOrUrl { get; private set; }
        public string ChunkId { get; private set; }
        public string ChunkName { get; private set; }
        public string Value { get; private set; }

        public bool HasAssetIdOrUrl => AssetIdOrUrl != null;
        public bool HasValue => Value != null;
        /// <summary>
        /// The chunk fields are ignored here, so an asset result with a null ID but a chunk ID
        /// still counts as empty.
        /// </summary>
        public bool IsEmpty => !HasAssetIdOrUrl && !HasValue;

        public bool Equals(IParameterSdtfParseResult other)
        {
            if (AssetIdOrUrl != other.AssetIdOrUrl)
                return false;
            if (ChunkId != other.ChunkId)
                return false;
           if (ChunkName != other.ChunkName)
                return false;
            if (Value != other.Value)
                return false;
            return true;
        }
    }
}
