/*
 * Maps a Rhino Vector2d to a two-element JSON array [x, y] and back, with FromJson returning null
 * when ValidatePoint rejects the token.
 */
using Rhino.Geometry;

using ElviDex.Newtonsoft.Json.Linq;

using System.Collections.Generic;

namespace ElviDex.Public.Rhino.SdDtf.PrimitiveConverter
{
  public class Vector2dPrimitiveConverter : RhPrimitiveConverter<Vector2d>
  {
    public override JToken ToJson(object rhinoObject) {

      var vec = (Vector2d)rhinoObject;

      return new JArray(vec.X, vec.Y);
    }

    private bool Validate(JToken token) {

      return ValidatePoint(token, 2);
    }

    public override object FromJson(JToken data_token) {

      if (!Validate(data_token))
        return null;

      // Converting to a list of doubles also accepts integer entries, so [1, 2] becomes (1.0,
      // 2.0).
      var val = data_token.ToObject<List<double>>();

      return new Vector2d(val[0], val[1]);
    }


    public override IEnumerable<string> SupportedTypeHintNames {
      get {
        return new List<string>() { "geometry.vector2d" };
      }
    }
  }
}
