/*
 * Converts a Rhino Circle to and from JSON under the type hint "geometry.circle". All the work is
 * done by the inherited WriteCircle, ValidateCircle and ReadCircle helpers, and FromJson returns
 * null when validation fails.
 */
using ElviDex.Newtonsoft.Json.Linq;
using Rhino.Geometry;
using System;
using System.Collections.Generic;

namespace ElviDex.Public.Rhino.SdDtf.PrimitiveConverter
{
  /// <summary>
  /// Reader for Rhino.Geometry.Circle.
  /// The underlying data structure must look like this:
  /// ```
  /// { 
  ///    "circle": { 
  ///       "plane": {
  ///          "origin" : [300, 50, -12],
  ///          "xAxis" : [1.0, 0.0, 0.0],
  ///          "yAxis" : [0.0, 1.0, 0.0]
  ///       },
  ///       "radius": 12
  ///    }
  /// }
  /// ```
  /// </summary>
  public class CirclePrimitiveConverter : RhPrimitiveConverter<Circle>
  {
    #region IPrimitiveConverter

    public override IEnumerable<string> SupportedTypeHintNames
    {
      get { return new List<string> { "geometry.circle" }; }
    }

    public override JToken ToJson(Object rhinoObject)
    {
      var circle = (Circle)rhinoObject;
      return WriteCircle(circle);
    }

    bool Validate(JToken token)
    {
      return ValidateCircle(token);
    }


    public override Object FromJson(JToken data_token)
    {
      if (!Validate(data_token))
        return null;

      return ReadCircle(data_token);
    }


    #endregion IPrimitiveConverter
  }
}
