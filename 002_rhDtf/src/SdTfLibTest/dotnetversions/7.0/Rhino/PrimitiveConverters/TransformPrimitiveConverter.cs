/*
 * Writes a Rhino Transform as four JSON arrays, one per matrix column, and reads that layout back
 * once ValidateMatrix confirms a 4x4 shape. Tokens that fail validation give null.
 */
using Rhino.Geometry;

using ElviDex.Newtonsoft.Json.Linq;

using System.Collections.Generic;
using System.Linq;

namespace ElviDex.Public.Rhino.SdDtf.PrimitiveConverter
{
  public class TransformPrimitiveConverter : RhPrimitiveConverter<Transform>
  {
    public override JToken ToJson(object rhinoObject) {

      var transform = (Transform)rhinoObject;

      // Column-major order: the identity becomes [[1,0,0,0],[0,1,0,0],[0,0,1,0],[0,0,0,1]], and a
      // move by 5 along X puts 5 first in the last array.
      return new JArray(new JArray(transform.M00, transform.M10, transform.M20, transform.M30),
                        new JArray(transform.M01, transform.M11, transform.M21, transform.M31),
                        new JArray(transform.M02, transform.M12, transform.M22, transform.M32),
                        new JArray(transform.M03, transform.M13, transform.M23, transform.M33));
    }

    private bool Validate(JToken token) {

      return ValidateMatrix(token, 4, 4);
    }

    public override object FromJson(JToken data_token) {

      if (!Validate(data_token))
        return null;

      // The loops below overwrite all sixteen entries, so none of this new Transform's initial
      // values survive.
      Transform xform = new();

      for (int j = 0; j < 4; j++) {
        var items = data_token[j].Select(d => d.Value<double>()).ToList();
        for (int i = 0; i < 4; i++) {
          // The indexer takes [row, column], so the JSON array j supplies column j.
          xform[i, j] = items[i];
        }
      }

      return xform;
    }


    public override IEnumerable<string> SupportedTypeHintNames {
      get {
        return new List<string>() { "geometry.transform" };
      }
    }
  }
}
