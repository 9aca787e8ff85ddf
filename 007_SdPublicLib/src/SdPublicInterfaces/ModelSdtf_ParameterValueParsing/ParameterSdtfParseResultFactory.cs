/*
 * Builds parse results, sending asset arguments to the three-field constructor and plain values to
 * the single-value constructor; a null value yields an empty result.
 */
using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.Public.Model.ParameterValueParsing
{
    public class ParameterSdtfParseResultFactory : IParameterSdtfParseResultFactory
    {
        public IParameterSdtfParseResult CreateSdtfArgParseResultFromAsset(
            string assetIdOrUrl, string chunkId, string chunkName)
        {
            return new ParameterSdtfParseResult(assetIdOrUrl, chunkId, chunkName);
        }

        public IParameterSdtfParseResult CreateSdtfArgParseResultFromValue(string value)
        {
            return new ParameterSdtfParseResult(value);
        }
    }
}
