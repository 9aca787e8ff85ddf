/*
 * Converts two-dimensional intervals under the "geometry.interval2" type hint to and from a JSON
 * object whose u and v members are each a [min, max] number array. FromJson checks the shape first
 * and returns null on any mismatch. Members other than u and v are allowed and ignored.
 */
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.CustomTypes;
using System.Collections.Generic;

namespace ElviDex.Public.SdDtf.PrimitiveConverter
{
  public class SdTfInterval2PrimitiveConverter : PrimitiveConverter<ISdTfInterval2>
  {
    public override IEnumerable<string> SupportedTypeHintNames => new List<string> { "geometry.interval2" };

    private bool Validate(JToken token)
    {
      if (token.Type != JTokenType.Object)
        return false;

      if (!ValidateHasProperties(token, Properties))
        return false;

      var tokenObj = (JObject)token;
      // For example, {"u":[0,1],"v":[2,5]} passes, but a u holding three numbers fails because
      // each member needs exactly two.
      return ValidatePoint(tokenObj["u"], 2) && ValidatePoint(tokenObj["v"], 2);
    }

    public override object FromJson(JToken data_token)
    {
      if (!Validate(data_token))
        return null;

      var u = ReadInterval(data_token["u"]);
      var v = ReadInterval(data_token["v"]);

      return new SdTfInterval2(u, v);
    }


    /// <summary>
    /// Runs only after Validate, so both elements exist. Bounds are not reordered, so [5,2] reads
    /// with Min 5 and Max 2, leaving IsValid false.
    /// </summary>
    private static ISdTfInterval ReadInterval(JToken data_token)
    {
      var arr = data_token.ToObject<List<double>>();
      return new SdTfInterval(arr[0], arr[1]);
    }


    public override JToken ToJson(object obj)
    {
      var i2 = (ISdTfInterval2)obj;
      return JObject.FromObject(new
      {
        u= WriteInterval(i2.U),
        v= WriteInterval(i2.V)
      });
    }

    private static JToken WriteInterval(ISdTfInterval intv)
    {
      return new JArray(intv.Min, intv.Max);
    }

    private static readonly string[] Properties = { "u", "v" };
  }
}
