/*
 * Converts complex numbers under the "geometry.complex" type hint to and from a JSON array [real,
 * imaginary]. Input that is not an array of exactly two numbers reads as null instead of throwing.
 */
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.CustomTypes;
using System.Collections.Generic;

namespace ElviDex.Public.SdDtf.PrimitiveConverter
{
  public class SdTfComplexPrimitiveConverter : PrimitiveConverter<ISdTfComplex>
  {
    public override IEnumerable<string> SupportedTypeHintNames => new List<string> { "geometry.complex" };

    private bool Validate(JToken token)
    {
      if (token.Type != JTokenType.Array)
        return false;

      var tokenArray = (JArray)token;
      return ValidatePoint(tokenArray, 2);
    }

    public override object FromJson(JToken data_token)
    {
      if (!Validate(data_token))
        return null;

      var arr = data_token.ToObject<List<double>>();
      // Validate has already ensured two numeric elements, so [3, -1.5] gives Real 3 and Imaginary
      // -1.5.
      return new SdTfComplex(arr[0], arr[1]);
    }

    public override JToken ToJson(object obj)
    {
      var c = (ISdTfComplex)obj;
      return new JArray(c.Real, c.Imaginary);
    }
  }
}
