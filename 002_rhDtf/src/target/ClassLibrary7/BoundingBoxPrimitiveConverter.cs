/*
 * Converts a BoundingBox to and from a JSON object holding min and max corner points under
 * "geometry.boundingbox". FromJson first checks that both corners are three-component points and
 * returns null if either check fails.
 */
using ElviDex.Newtonsoft.Json.Linq;
using Rhino.Geometry;
using System;
using System.Collections.Generic;

namespace ElviDex.Public.Rhino.SdDtf.PrimitiveConverter
{
  /// <summary>
  /// Reader for Rhino.Geometry.BoundingBox.
  /// The underlying data structure must look like this:
  /// ```
  /// { 
  ///    "boundingbox": { 
  ///       "min" : [-300, -50.0, 12],
  ///       "max" : [10, 450.0, 1000]
  ///    }
  /// }
  /// ```
  /// </summary>
  public class BoundingBoxPrimitiveConverter : RhPrimitiveConverter<BoundingBox>
  {
    /// <summary>
    /// Keys that must be present before the corner points are checked.
    /// </summary>
    static readonly string[] Properties = { "min", "max" };

    #region RhPrimitiveConverter

    public override IEnumerable<string> SupportedTypeHintNames
    {
      get { return new List<string> { "geometry.boundingbox" }; }
    }

    public override JToken ToJson(Object rhinoObject)
    {
      var boundingBox = (BoundingBox)rhinoObject;

      var min = boundingBox.Min;
      var max = boundingBox.Max;

      return JObject.FromObject(new
      {
        min = WritePoint(min),
        max = WritePoint(max),
      });
    }

    bool Validate(JToken token)
    {
      if (!ValidateHasProperties(token, Properties))
        return false;

      var obj = token as JObject;

      if (ValidatePoint(obj["min"], 3) && ValidatePoint(obj["max"], 3))
        return true;

      return false;
    }

    public override Object FromJson(JToken data_token)
    {
      if (!Validate(data_token))
        return null;

      // Validation has already confirmed both keys, so the indexers here find the corners.
      var min = ReadPoint(data_token["min"]);
      var max = ReadPoint(data_token["max"]);

      return new BoundingBox(min, max);
    }

    #endregion RhPrimitiveConverter
  }
}
