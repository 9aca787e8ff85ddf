/*
 * Converts a Rhino Vector3d to [x, y, z] and back. The converter claims both the
 * "geometry.vector3d" and the "geometry.vector" type hint names.
 */
using Rhino.Geometry;

using ElviDex.Newtonsoft.Json.Linq;

using System.Collections.Generic;

namespace ElviDex.Public.Rhino.SdDtf.PrimitiveConverter
{
  public class Vector3dPrimitiveConverter : RhPrimitiveConverter<Vector3d>
  {
    public override JToken ToJson(object rhinoObject) {

      var vec = (Vector3d)rhinoObject;

      return new JArray(vec.X, vec.Y, vec.Z);
    }

    private bool Validate(JToken token) {

      return ValidatePoint(token, 3);
    }

    public override object FromJson(JToken data_token) {

      if (!Validate(data_token))
        return null;

      var val = data_token.ToObject<List<double>>();

      // Components missing from the list default to 0, so [4, 5] gives (4, 5, 0).
      return new Vector3d(val[0], (val.Count < 2 ? 0 : val[1]), (val.Count < 3 ? 0 : val[2]));
    }

    public override IEnumerable<string> SupportedTypeHintNames {
      get {
        return new List<string>() { "geometry.vector3d", "geometry.vector" };
      }
    }
  }
}
