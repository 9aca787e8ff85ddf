using ElviDex.Public.Misc;
using System;

namespace ElviDex.Public.Model.ParameterValueParsing
{
    public interface IParameterSdtfParseResult : IEquatable<IParameterSdtfParseResult>
    {
        string AssetIdOrUrl { get; }
        string ChunkId { get; }
        string ChunkName { get; }
        string Value { get; }

        // Whether this is an asset-id-based value. Only valid if IsCorrectSdtfFormatOrEmpty is true.
        bool HasAssetIdOrUrl { get; }

        // Whether this holds a value, or if value holds only an identifier to be retrieved
        bool HasValue { get; }

        // Whether this instance is empty: no asset or value defined.
        bool IsEmpty { get; }
    }

    public interface IParameterSdtfParseResultFactory
    {
        IParameterSdtfParseResult CreateSdtfArgParseResultFromValue(string value);
        IParameterSdtfParseResult CreateSdtfArgParseResultFromAsset(string assetId, string chunkId, string chunkName);
    }

    public interface IParameterSdtfArgumentParser
    {
        IParameterSdtfParseResult Parse(string strval);
    }
}
