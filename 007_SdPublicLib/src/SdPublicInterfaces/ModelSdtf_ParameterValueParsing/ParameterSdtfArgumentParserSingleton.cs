using System;
using System.Text.RegularExpressions;
using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.Public.Model.ParameterValueParsing
{
    public class ParameterSdtfArgumentParserSingleton : IParameterSdtfArgumentParser
    {
        public ParameterSdtfArgumentParserSingleton(IParameterSdtfParseResultFactory paramArgFactory)
        {
            ParamArgFactory = paramArgFactory;
        }


        private Regex NamespaceNameAllowedRegex = new Regex("^[A-Za-z0-9_\\-.]*$", RegexOptions.Compiled);
        private IParameterSdtfParseResultFactory ParamArgFactory { get; set; }

        private bool StringIsJson(string strval, out JObject jObject)
        {
            // Default - not Json string
            jObject = null;

            // Empty strings or strings that don't begin with '{' are not accepted
            if (strval == null || strval.Length == 0 || strval[0] != '{')
                return false;

            // Check for a valid Json structure and return  
            try
            {
                jObject = JObject.Parse(strval);
                return true;
            }
            catch
            {
                jObject = null;
                return false;
            }
        }

        private bool StringIsAssetPathOrUrl(string strval)
        {
            if (String.IsNullOrEmpty(strval))
                return false;

            // Firstly check if the asset or chunk argument is an absolute url
            if (Uri.TryCreate(strval, UriKind.Absolute, out Uri uri))
                return uri.Scheme == "https";

            // Check alternatively for an asset / chunk path
            var segs = strval.Split('/');

            // URLs can be of maximum length 4
            if (segs.Length > 4)
                return false;

            // URLs of length 4 are of format s/{namespace1.namespace2}/{assetId}/{chunkId}
            if (segs.Length == 4)
            {
                // Check for correct format
                if (segs[0] != "s" || !NamespaceNameAllowedRegex.IsMatch(segs[1]))
                    return false;
            }

            // URLs of length 3 are of format s/{namespace-name}/{assetId}
            if (segs.Length == 3)
            {
                // Check for correct format
                if (segs[0] != "s" || !NamespaceNameAllowedRegex.IsMatch(segs[1]))
                    return false;
            }

            // URLs of length 2 are of format {namespace-name}/{assetId}
            if (segs.Length == 2)
            {
                // Check for correct format
                if (!NamespaceNameAllowedRegex.IsMatch(segs[0]))
                    return false;
            }

            // Asset ID and chunk ID are GUIDs
            if (Guid.TryParse(segs[segs.Length - 1], out Guid _))
                return true;

            return false;
        }

        public IParameterSdtfParseResult Parse(string strval)
        {
            // If the string isn't provided assume a value parameter without value
            if (strval == null)
                return ParamArgFactory.CreateSdtfArgParseResultFromValue(null);

            // Check if the string is an asset URL or path
            if (StringIsAssetPathOrUrl(strval))
                return ParamArgFactory.CreateSdtfArgParseResultFromAsset(strval, null, null);

            if (StringIsJson(strval, out JObject jsonObj))
            {
                // Check if the JSON value contains a "value" key
                if (jsonObj.TryGetValue("value", out JToken valueToken))
                {
                    // Get string from JSON value key
                    String v = valueToken.ToString();

                    // Apply argument if string is not empty
                    if (!String.IsNullOrEmpty(v))
                        return ParamArgFactory.CreateSdtfArgParseResultFromValue(v);
                }
                // Check if the JSON value contains an "asset" key
                else if (jsonObj.TryGetValue("asset", out JToken assetObj))
                {
                    // Asset must be a JSON object (at least containing an "id" key with the asset ID or path as value)
                    if (!(assetObj is JObject assetJsonObj))
                        return ParamArgFactory.CreateSdtfArgParseResultFromAsset(null, null, null);

                    // Get asset ID from JSON value key
                    string id = null;
                    if (assetJsonObj.TryGetValue("id", out JToken idToken) && StringIsAssetPathOrUrl(idToken.ToString()))
                        id = idToken.ToString();
                    
                    // Asset is not correctly set, return empty object
                    if (id == null)
                        return ParamArgFactory.CreateSdtfArgParseResultFromAsset(null, null, null);

                    // There may be a "chunk" key present which can be an object with keys "id" and/or "name"
                    string chunkId = null;
                    string chunkName = null;
                    if (assetJsonObj.TryGetValue("chunk", out var cObj) && cObj is JObject cJsonObj)
                    {
                        if (cJsonObj.TryGetValue("id", out var rIdToken))
                            chunkId = rIdToken.ToString();

                        if (cJsonObj.TryGetValue("name", out var cNameToken))
                            chunkName = cNameToken.ToString();
                    }

                    // Apply argument
                    return ParamArgFactory.CreateSdtfArgParseResultFromAsset(id, chunkId, chunkName);

                }
            }

            return ParamArgFactory.CreateSdtfArgParseResultFromValue(null);
        }

    }
}
