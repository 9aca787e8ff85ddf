/*
 * Converts a Rhino Cone to and from a JSON object with plane, radius and height under
 * "geometry.cone". Radius and height may be JSON floats or integers, and the plane must pass
 * ValidatePlane. FromJson returns null when any of these checks fails.
 */
using ElviDex.Newtonsoft.Json.Linq;
using Rhino.Geometry;
using System;
using System.Collections.Generic;

namespace ElviDex.Public.Rhino.SdDtf.PrimitiveConverter
{
  /// <summary>
  /// Reader for Rhino.Geometry.Cone.
  /// The underlying data structure must look like this:
  /// ```
  /// { 
  ///    "cone": { 
  ///       "plane": {
  ///          "origin" : [300, 50, -12],
  ///          "xAxis" : [1.0, 0.0, 0.0],
  ///          "yAxis" : [0.0, 1.0, 0.0]
  ///       },
  ///       "radius": 12,
  ///       "height": 10
  ///    }
  /// }
  /// ```
  /// </summary>
  public class ConePrimitiveConverter : RhPrimitiveConverter<Cone>
  {
    public override JToken ToJson(Object rhinoObject)
    {
      var cone = (Cone)rhinoObject;

      return JObject.FromObject(new
      {
        plane = WritePlane(cone.Plane),
        radius = cone.Radius,
        height = cone.Height
      });
    }

    static readonly string[] Properties = { "plane", "radius", "height" };

    /// <summary>
    /// Checks the keys first, so the indexers below never see a missing radius or height.
    /// </summary>
    bool Validate(JToken token)
    {
      if (!ValidateHasProperties(token, Properties))
        return false;

      var obj = token as JObject;

      var radius = obj["radius"];
      if (radius.Type != JTokenType.Float && radius.Type != JTokenType.Integer)
        return false;


      var height = obj["height"];
      if (height.Type != JTokenType.Float && height.Type != JTokenType.Integer)
        return false;

      if (!ValidatePlane(obj["plane"]))
        return false;

      return true;
    }

    public override Object FromJson(JToken data_token)
    {
      if (!Validate(data_token))
        return null;


      var plane = ReadPlane(data_token["plane"]);
      var radius = data_token.Value<Double>("radius");
      var height = data_token.Value<Double>("height");

      // The Cone constructor takes height before radius, which is the reverse of the JSON order.
      // For radius 12 and height 10 the call is Cone(plane, 10, 12).
      return new Cone(plane, height, radius);
    }

    #region IPrimitiveConverter

    public override IEnumerable<string> SupportedTypeHintNames
    {
      get { return new List<string> { "geometry.cone" }; }
    }

    #endregion IPrimitiveConverter
  }
}
