/*
 * Converts data tree paths under the "grasshopper.path" type hint to and from a JSON array of
 * integers. Any non-integer element, including a float such as 1.0, makes FromJson return null. An
 * empty array reads as a path with no indices.
 */
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.CustomTypes;
using System.Collections.Generic;
using System.Linq;

namespace ElviDex.Public.SdDtf.PrimitiveConverter
{
  public class SdTfPathPrimitiveConverter : PrimitiveConverter<ISdTfPath>
  {
    public override IEnumerable<string> SupportedTypeHintNames => new List<string> { "grasshopper.path" };

    private bool Validate(JToken token)
    {
      if (token.Type != JTokenType.Array)
        return false;

      var tokenArr = (JArray) token;
      return ValidateArrayType(tokenArr, JTokenType.Integer);
    }

    public override object FromJson(JToken data_token)
    {
      if (!Validate(data_token))
        return null;
      return new SdTfPath(data_token.ToObject<List<int>>().ToArray());    
    }

    public override JToken ToJson(object obj)
    {
      return new JArray(((ISdTfPath)obj).Indices);
    }
  }
}
