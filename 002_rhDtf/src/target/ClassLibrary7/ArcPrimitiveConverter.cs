/*
 * Converts a Rhino Arc to and from a JSON object with plane, radius and angle under the type hint
 * "geometry.arc". ToJson unboxes its argument, so anything that is not an Arc throws
 * InvalidCastException. FromJson validates first and returns null when any check fails.
 */
using ElviDex.Newtonsoft.Json.Linq;
using Rhino.Geometry;
using System;
using System.Collections.Generic;

namespace ElviDex.Public.Rhino.SdDtf.PrimitiveConverter
{
  /// <summary>
  /// Reader for Rhino.Geometry.Arc.
  /// The underlying data structure must look like this:
  /// ```
  /// { 
  ///    "arc": { 
  ///       "plane": {
  ///          "origin" : [300, 50, -12],
  ///          "xAxis" : [1.0, 0.0, 0.0],
  ///          "yAxis" : [0.0, 1.0, 0.0]
  ///       },
  ///       "radius":3.0,
  ///       "angle":1.5
  ///    }
  /// }
  /// ```
  /// </summary>
  public class ArcPrimitiveConverter : RhPrimitiveConverter<Arc>
  {
    #region IPrimitiveConverter

    public override IEnumerable<string> SupportedTypeHintNames
    {
      get { return new List<string> { "geometry.arc" }; }
    }

    public override JToken ToJson(Object rhinoObject)
    {
      var arc = (Arc)rhinoObject;

      var plane = arc.Plane;
      var radius = arc.Radius;
      var angle = arc.Angle;

      return JObject.FromObject(new
      {
        plane = WritePlane(plane),
        radius,
        angle
      });
    }

    static readonly string[] Properties = { "plane", "radius", "angle" };

    /// <summary>
    /// Radius and angle may be JSON floats or integers. For example, "radius": 3 passes and is read
    /// as 3.0, but a string such as "3" is rejected.
    /// </summary>
    bool Validate(JToken token)
    {
      if (!ValidateHasProperties(token, Properties))
        return false;

      var obj = token as JObject;


      var radius = obj["radius"];
      if (radius.Type != JTokenType.Float && radius.Type != JTokenType.Integer)
        return false;


      var angle = obj["angle"];
      if (angle.Type != JTokenType.Float && angle.Type != JTokenType.Integer)
        return false;

      if (!ValidatePlane(obj["plane"]))
        return false;

      return true;
    }


    public override Object FromJson(JToken data_token)
    {
      if (!Validate(data_token))
        return null;

      var obj = data_token as JObject;

      var plane = ReadPlane(obj["plane"]);
      var radius = obj.Value<Double>("radius");
      var angle = obj.Value<Double>("angle");

      // The angle goes to the Arc constructor as a sweep in radians, measured from the plane's
      // x-axis. An angle of 1.5 gives an arc of about 86 degrees.
      return new Arc(plane, radius, angle);
    }


    #endregion IPrimitiveConverter
  }
}
