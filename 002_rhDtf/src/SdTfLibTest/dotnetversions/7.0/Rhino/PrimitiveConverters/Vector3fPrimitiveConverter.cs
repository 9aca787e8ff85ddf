/*
 * Converts a single-precision Rhino Vector3f to a three-element JSON array and back, returning
 * null for any token that ValidatePoint does not accept as a 3-component point.
 */
using Rhino.Geometry;

using ElviDex.Newtonsoft.Json.Linq;

using System.Collections.Generic;

namespace ElviDex.Public.Rhino.SdDtf.PrimitiveConverter
{
  public class Vector3fPrimitiveConverter : RhPrimitiveConverter<Vector3f>
  {
    public override JToken ToJson(object rhinoObject) {

      var vec = (Vector3f)rhinoObject;

      return new JArray(vec.X, vec.Y, vec.Z);
    }

    private bool Validate(JToken token) {

      return ValidatePoint(token, 3);
    }

    public override object FromJson(JToken data_token) {

      if (!Validate(data_token))
        return null;

      // Values are read as float, so a JSON number with more precision than single precision
      // allows is rounded on the way in.
      var val = data_token.ToObject<List<float>>();

      return new Vector3f(val[0], val[1], val[2]);
    }

    public override IEnumerable<string> SupportedTypeHintNames {
      get {
        return new List<string>() { "geometry.vector3f" };
      }
    }
  }
}
