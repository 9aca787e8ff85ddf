/*
 * Converts a sequence of Rhino Transforms to a JSON array of 4x4 matrices and back, storing each
 * matrix as four column arrays. Validation requires every element to be a 4x4 matrix before any of
 * them is read. IsSupportedObject accepts any enumerable whose items are all Transform values.
 */
using Rhino.Geometry;

using ElviDex.Newtonsoft.Json.Linq;

using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ElviDex.Public.Rhino.SdDtf.PrimitiveConverter
{
  public class TransformListPrimitiveConverter : RhPrimitiveConverter<IEnumerable<Transform>>
  {
    public override JToken ToJson(object obj) {

      var transformlist = (System.Collections.IEnumerable)obj;

      var collection = new List<JArray>();

      // Items are cast one at a time, so an element that is not a Transform makes the cast throw;
      // IsSupportedObject screens for that case.
      foreach (var transform in transformlist) {

        var obj2 = (Transform)transform;

        // Each inner array is one column: the first holds M00, M10, M20, M30, so a translation's X
        // offset in M03 lands first in the fourth array.
        collection.Add(new JArray(new JArray(obj2.M00, obj2.M10, obj2.M20, obj2.M30),
                    new JArray(obj2.M01, obj2.M11, obj2.M21, obj2.M31),
                    new JArray(obj2.M02, obj2.M12, obj2.M22, obj2.M32),
                    new JArray(obj2.M03, obj2.M13, obj2.M23, obj2.M33)));
      }
      return new JArray(collection);
    }

    private bool Validate(JToken token) {

      if (token.Type != JTokenType.Array) {
        return false;
      }

      var jarr = (JArray)token;
      // An empty array passes this loop, and FromJson then yields an empty sequence.
      for (int i = 0, n = jarr.Count; i < n ; i++)
        if (!ValidateMatrix(jarr[i], 4, 4))
          return false;

      return true;
    }

    public override object FromJson(JToken data_token) {
      if (!Validate(data_token))
        return null;

      // Select is deferred, so the matrices are read only when the result is enumerated, and read
      // again on each later enumeration.
      return data_token.Children().Select(token => {
        Transform transform = new();

        for (int j = 0; j < 4; j++) {
          var items = token[j].Select(d => d.Value<double>()).ToList();
          for (int i = 0; i < 4; i++) {
            // JSON array j fills matrix column j, which undoes the column-major layout written by
            // ToJson.
            transform[i, j] = items[i];
          }
        }
        return transform;
      });
    }

    public override bool IsSupportedObject(object obj) {

      if (!(obj is IEnumerable))
        return false;

      // An empty enumerable has no items to reject, so it counts as supported.
      foreach (var item in (IEnumerable)obj) {
        if (!(item is Transform)) {
          return false;
        }
      }

      return true;
    }

    public override IEnumerable<string> SupportedTypeHintNames {
      get {

        return new List<string>() { "geometry.transformlist" };
      }
    }
  }
}
