using ElviDex.Newtonsoft.Json.Linq;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElviDex.Public.Rhino.SdDtf.PrimitiveConverter
{
  /// <summary>
  /// Reader for Rhino.Geometry.Box.
  /// The underlying data structure must look like this:
  /// 
  /// Reader for Rhino.Geometry.Box .
  /// The underlying data structure must look like this:
  /// ```
  /// { 
  ///    "box": { 
  ///       "plane" : {
  ///          "origin" : [300, 50, -12],
  ///          "xAxis" : [1.0, 0.0, 0.0],
  ///          "yAxis" : [0.0, 1.0, 0.0]
  ///         },
  ///         "extents" : [
  ///            [-3.0, 2.0],
  ///            [-1.75, 3.5],
  ///            [-1.5, 2.5]
  ///         ]
  ///    }
  /// }
  /// ```
  /// The plane determines the placement of the box.
  /// extents contains the size ranges for x, y, z for the corner points.
  /// </summary>
  public class BoxPrimitiveConverter : RhPrimitiveConverter<Box>
  {
    static readonly string[] Properties = { "plane", "extents" };

    #region RhPrimitiveConverter

    public override IEnumerable<string> SupportedTypeHintNames
    {
      get { return new List<string> { "geometry.box" }; }
    }

    public override JToken ToJson(Object rhinoObject)
    {
      var box = (Box)rhinoObject;

      var plane = box.Plane;

      double[][] extents = new double[][] { new double[] { box.X.Min, box.X.Max }, new double[] { box.Y.Min, box.Y.Max }, new double[] { box.Z.Min, box.Z.Max } };
      return JObject.FromObject(new
      {
        plane = WritePlane(plane),
        extents,
      });
    }

    bool Validate(JToken token)
    {
      if (!ValidateHasProperties(token, Properties))
        return false;

      // check the plane
      var obj = token as JObject;

      if (!ValidatePlane(obj["plane"]))
        return false;
      // check depths
      if (!ValidateMatrix(obj["extents"], 3, 2))
        return false;

      return true;
    }

    public override Object FromJson(JToken data_token)
    {
      if (!Validate(data_token))
        return null;

      var obj = data_token as JObject;

      var plane = ReadPlane(obj["plane"]);
      var extents = obj["extents"].ToObject<List<List<Double>>>();
      var xExtents = extents[0];
      var yExtents = extents[1];
      var zExtents = extents[2];

      var box = new Box(plane, new Interval(xExtents[0], xExtents[1]), new Interval(yExtents[0], yExtents[1]), new Interval(zExtents[0], zExtents[1]));
      return box;
    }

    #endregion RhPrimitiveConverter
  }
}
