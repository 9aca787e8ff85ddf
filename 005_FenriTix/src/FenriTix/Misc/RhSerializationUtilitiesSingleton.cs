/*
 * Converts Rhino geometry values to and from JSON tokens. Serialize writes points and vectors as
 * bare number arrays, and boxes, intervals, lines, rays, planes, transforms, NURBS curves and
 * NURBS surfaces as an object with a "type" string and a "data" payload. Deserialize reads only
 * those type/data objects back, so a bare point array is rebuilt only if the base class returns
 * it. The two methods consult the base SerializationUtilities in opposite order: Deserialize asks
 * the base first and parses Rhino forms only when it returns null, while Serialize tries the Rhino
 * cases first and falls back to the base.
 */
using System.Collections.Generic;
using System.Linq;
using ElviDex.Newtonsoft.Json.Linq;
using Rhino.Geometry;
using ElviDex.Public.Misc;
using NurbsSurface = Rhino.Geometry.NurbsSurface;
using Point2d = Rhino.Geometry.Point2d;
using Point3d = Rhino.Geometry.Point3d;
using Transform = Rhino.Geometry.Transform;
using Vector2d = Rhino.Geometry.Vector2d;
using Vector3d = Rhino.Geometry.Vector3d;

namespace ElviDex.Public.Rhino.Misc
{
  /// <summary>
  /// Adds Rhino geometry cases on top of the base serializer through overrides of Deserialize and
  /// Serialize.
  /// </summary>
  public class RhSerializationUtilitiesSingleton : SerializationUtilities, IRhSerializationUtilities, ISerializationUtilities
  {
    /// <summary>
    /// Returns null for any token it cannot read: a non-object, an object without both "type" and
    /// "data", a type string with no branch, or any exception raised while parsing.
    /// </summary>
    public override object Deserialize(JToken token)
    {
      object res;

      // Is it defined in base class? If not, continue...
      res = base.Deserialize(token);
      // A token the base class recognizes is returned as is and never reaches the Rhino parsing
      // below.
      if (res != null)
        return res;

      // try deserialize
      if (token is not JObject obj)
      {
        // Expected object!
        return null;
      }

      // try get the most common values 
      // then parse
      if (!obj.TryGetValue("type", out JToken typeToken) || 
          !obj.TryGetValue("data", out JToken dataToken) )
      {
        // Expected data AND type for custom rhino geometry
        return null;
      }

      // Missing keys, short arrays and bad casts all throw inside this block, and the catch turns
      // them into null; for example, a "line" whose second point is [1,2] fails at vals2[2] and
      // yields null.
      try
      {
        // The type string is compared exactly, so "Box" matches no branch.
        string type = typeToken.Value<string>();
        if (type == "box")
        {
          // parse plane
          List<double> planeOrigin =
            dataToken["plane"][0].Select(d => d.Value<double>()).ToList();
          List<double> planeXAxis =
            dataToken["plane"][1].Select(d => d.Value<double>()).ToList();
          List<double> planeYAxis =
            dataToken["plane"][2].Select(d => d.Value<double>()).ToList();
          // Entries in data.plane are origin, X axis and Y axis in that order, the same layout
          // Serialize writes for a box.
          Plane plane = new Plane(new Point3d(planeOrigin[0], planeOrigin[1], planeOrigin[2]),
            new Vector3d(planeXAxis[0], planeXAxis[1], planeXAxis[2]),
            new Vector3d(planeYAxis[0], planeYAxis[1], planeYAxis[2]));

          // parse extents
          List<double> extents1 =
            dataToken["extents"][0].Select(d => d.Value<double>()).ToList();
          List<double> extents2 =
            dataToken["extents"][1].Select(d => d.Value<double>()).ToList();
          List<double> extents3 =
            dataToken["extents"][2].Select(d => d.Value<double>()).ToList();

          // Each extents entry is [min, max] along the plane's X, Y and Z axes in turn, matching
          // boxVal.X, Y and Z in Serialize.
          return new Box(plane, 
            new Interval(extents1[0], extents1[1]),
            new Interval(extents2[0], extents2[1]), 
            new Interval(extents3[0], extents3[1]));
        }
        else if (type == "interval")
        {
          List<double> vals =
            dataToken.Select(d => d.Value<double>()).ToList();
          // The data is a flat pair; for example, [2,5] gives Interval(2,5), and any entries after
          // the second are ignored.
          return new Interval(vals[0], vals[1]);
        }
        else if (type == "line")
        {
          List<double> vals1 =
            dataToken[0].Select(d => d.Value<double>()).ToList();
          List<double> vals2 =
            dataToken[1].Select(d => d.Value<double>()).ToList();
          // Data holds two triples, the start point and then the end point.
          return new Line(new Point3d(vals1[0], vals1[1], vals1[2]),
            new Point3d(vals2[0], vals2[1], vals2[2]));
        }
        else if (type == "ray")
        {
          // parse position and direction
          List<double> pos =
            dataToken[0].Select(d => d.Value<double>()).ToList();
          List<double> dir =
            dataToken[1].Select(d => d.Value<double>()).ToList();
          // Data holds the start position first, then the direction vector.
          return new Ray3d(new Point3d(pos[0], pos[1], pos[2]),
            new Vector3d(dir[0], dir[1], dir[2]));
        }
        else if (type == "plane")
        {
          // parse origin, x and y axis
          List<double> planeOrigin =
            dataToken[0].Select(d => d.Value<double>()).ToList();
          List<double> planeXAxis =
            dataToken[1].Select(d => d.Value<double>()).ToList();
          List<double> planeYAxis =
            dataToken[2].Select(d => d.Value<double>()).ToList();
          return new Plane(new Point3d(planeOrigin[0], planeOrigin[1], planeOrigin[2]),
                              new Vector3d(planeXAxis[0], planeXAxis[1], planeXAxis[2]),
                              new Vector3d(planeYAxis[0], planeYAxis[1], planeYAxis[2]));
        }
        else if (type == "xform")
        {
          // Every one of the 16 entries is overwritten below, so the starting values of this
          // Transform do not matter.
          Transform x = new Transform();
          for (int i = 0; i < 4; ++i)
          {
            List<double> row =
              dataToken[i].Select(d => d.Value<double>()).ToList();
            for (int j = 0; j < 4; ++j)
            {
              // JSON row i fills matrix column i, so data[0] is [M00,M10,M20,M30], the transpose
              // Serialize writes; the offset of a translation in M03, M13 and M23 is read from
              // data[3].
              x[j, i] = row[j];
            }
          }
          return x;
        }
        else if (type == "nurbscurve")
        {
          // get the nurbs curve
          bool isRational = dataToken["rational"].Value<bool>();
          int order = dataToken["order"].Value<int>();
          int pointcount = dataToken["pointcount"].Value<int>();
          // Dimension is fixed at 3, and the curve allocates its knot and control point lists from
          // order and pointcount, so these two values must agree with the lengths of the knots and
          // points arrays.
          NurbsCurve nc = new NurbsCurve(3, isRational, order, pointcount);

          // knots
          int ii = 0;
          foreach (double pt in dataToken["knots"].Select(d => d.Value<double>()))
          {
            // Knots are written by position; an array longer than the allocated knot list indexes
            // past it and the catch returns null, while a shorter one leaves the remaining knots
            // unset.
            nc.Knots[ii++] = pt;
          }
          // weights
          List<double> weights = null;
          // Weights are read only when the created curve is rational, so a "weights" key on a
          // non-rational curve is ignored.
          if (nc.IsRational)
          {
            weights = dataToken["weights"].Select(d => d.Value<double>()).ToList();
          }

          // points
          ii = 0;
          // The loop count comes from the allocated curve, not from the JSON, so extra points are
          // ignored and too few make the index fail and return null.
          for (int iii = 0; iii < nc.Points.Count; iii++)
          {
            List<double> point =
              dataToken["points"][iii].Select(d => d.Value<double>()).ToList();
            if (weights == null)
            {
              nc.Points.SetPoint(iii, new Point3d(point[0], point[1], point[2]));
            }
            else
            {
              // The weight index ii always equals iii here, pairing each point with the weight at
              // the same position.
              nc.Points.SetPoint(iii, point[0], point[1], point[2], weights[ii]);
            }
              
            ii++;
          }

          return nc;
        }
        else if (type == "nurbssurface")
        {
          // get the nurbs surface
          bool isRational = dataToken["rational"].Value<bool>();
          // Dimension 3, then rational flag, order U, order V, point count U and point count V,
          // taken from the two-element "order" and "pointcount" arrays.
          NurbsSurface ns = NurbsSurface.Create(3, isRational, 
            dataToken["order"][0].Value<int>(), 
            dataToken["order"][1].Value<int>(), 
            dataToken["pointcount"][0].Value<int>(), 
            dataToken["pointcount"][1].Value<int>());

          // knots U
          int ii = 0;
          foreach (double pt in dataToken["knots_u"].Select(d => d.Value<double>()))
          {
            ns.KnotsU[ii++] = pt;
          }
          // Resetting the index makes the V knots start at position 0 of KnotsV.
          ii = 0;
          // knots V
          foreach (double pt in dataToken["knots_v"].Select(d => d.Value<double>()))
          {
            ns.KnotsV[ii++] = pt;
          }
          // weights
          List<double> weights = null;
          if (ns.IsRational)
          {
            weights = dataToken["weights"].Select(d => d.Value<double>()).ToList();
          }

          // points
          ii = 0;
          // Points and weights are read as one flat list, U outer and V inner, so ii = iii *
          // CountV + jjj; with CountV = 4, control point (1,2) comes from points[6] and
          // weights[6].
          for (int iii = 0; iii < ns.Points.CountU; iii++)
          {
            for (int jjj = 0; jjj < ns.Points.CountV; jjj++)
            {
              List<double> point =
                dataToken["points"][ii].Select(d => d.Value<double>()).ToList();
              if (weights == null)
              {
                ns.Points.SetPoint(iii, jjj, new Point3d(point[0], point[1], point[2]));
              }
              else
              {
                ns.Points.SetControlPoint(iii, jjj, new ControlPoint(point[0], point[1], point[2], weights[ii]));
              }

              ii++;
            }
          }
          return ns;
        }
      }
      catch
      {
        return null;
      }
      
      // Reached only when the type string matched none of the branches above.
      return null;
    }

    /// <summary>
    /// Returns a JSON token for a Rhino value, falling back to the base class for anything the
    /// switch does not handle; the result is null if neither side handles it.
    /// </summary>
    public override JToken Serialize(object elem)
    {
      JToken res;
      
      switch (elem)
      {
        // Points and vectors become bare arrays with no type tag, so Deserialize here cannot tell
        // a Point3d from a Vector3d.
        case Point2d point2DVal:
          return JArray.FromObject(new[] { point2DVal.X, point2DVal.Y });
        case Vector2d vector2dVal:
          return JArray.FromObject(new[] { vector2dVal.X, vector2dVal.Y });
        case Point3d point3DVal:
          return JArray.FromObject(new[] { point3DVal.X, point3DVal.Y, point3DVal.Z });
        case Point3f point3fVal:
          return JArray.FromObject(new[] { point3fVal.X, point3fVal.Y, point3fVal.Z });
        case Vector3d vector3dVal:
          return JArray.FromObject(new[] { vector3dVal.X, vector3dVal.Y, vector3dVal.Z });
        case Vector3f vector3fVal:
          return JArray.FromObject(new[] { vector3fVal.X, vector3fVal.Y, vector3fVal.Z });
        case Point4d point4dVal:
          return JArray.FromObject(new[] { point4dVal.X, point4dVal.Y, point4dVal.Z, point4dVal.W });
        // A PointF has float coordinates, so the array holds floats, not doubles.
        case System.Drawing.PointF pointFVal:
          return JArray.FromObject(new[] { pointFVal.X, pointFVal.Y });
        case Box boxVal:
        {
          var plane = boxVal.Plane;
          var planeOrigin = plane.Origin;
          var planeXAxis = plane.XAxis;
          var planeYAxis = plane.YAxis;
          // The layout mirrors the "box" branch of Deserialize: plane as origin, X axis and Y
          // axis, then three [min, max] extents.
          return JObject.FromObject(
            new
            {
              type = "box",
              data = new
              {
                plane = new[]{
                  new[] {planeOrigin.X, planeOrigin.Y, planeOrigin.Z},
                  new[] {planeXAxis.X, planeXAxis.Y, planeXAxis.Z},
                  new[] {planeYAxis.X, planeYAxis.Y, planeYAxis.Z}
                },
                extents = new[]{
                  new[] {boxVal.X.Min, boxVal.X.Max},
                  new[] {boxVal.Y.Min, boxVal.Y.Max},
                  new[] {boxVal.Z.Min, boxVal.Z.Max}
                }
              }
            });
        }
        // T0 and T1 are written as stored, so a decreasing interval such as [5,2] keeps its order.
        case Interval intervalVal:
          return JObject.FromObject(
            new
            {
              type = "interval",
              data = new[] { intervalVal.T0, intervalVal.T1 }
            });
        case Line lineVal:
        {
          var lineFrom = lineVal.From;
          var lineTo = lineVal.To;
          return JObject.FromObject(
            new
            {
              type = "line",
              data = new[]{
                new[] { lineFrom.X, lineFrom.Y, lineFrom.Z},
                new[] { lineTo.X, lineTo.Y, lineTo.Z}
              }
            }
          );
        }
        case Ray3d rayVal:
        {
          var pos = rayVal.Position;
          var dir = rayVal.Direction;
          return JObject.FromObject(
            new
            {
              type = "ray",
              data = new[]{
                new[] { pos.X, pos.Y, pos.Z},
                new[] { dir.X, dir.Y, dir.Z}
              }
            });
        }
        case Plane planeVal:
        {
          var planeOrigin = planeVal.Origin;
          var planeXAxis = planeVal.XAxis;
          var planeYAxis = planeVal.YAxis;
          // Same three-triple layout as the plane inside a box, but placed directly under data.
          return JObject.FromObject(new { type = "plane", data = new[] { new[] { planeOrigin.X, planeOrigin.Y, planeOrigin.Z }, new[] { planeXAxis.X, planeXAxis.Y, planeXAxis.Z }, new[] { planeYAxis.X, planeYAxis.Y, planeYAxis.Z } } });
        }
        case Transform transformVal:
        {
          // Each JSON row lists one matrix column (row k is M0k through M3k), and Deserialize
          // undoes this with x[j, i].
          return JObject.FromObject(
            new
            {
              type = "xform",
              data = new[]{
                new[] { transformVal.M00, transformVal.M10, transformVal.M20, transformVal.M30 },
                new[] { transformVal.M01, transformVal.M11, transformVal.M21, transformVal.M31 },
                new[] { transformVal.M02, transformVal.M12, transformVal.M22, transformVal.M32 },
                new[] { transformVal.M03, transformVal.M13, transformVal.M23, transformVal.M33 }
              }
            });
        }
        // The guarded case must come before the plain NurbsCurve case so rational curves get a
        // "weights" array, one entry per control point in point order.
        case NurbsCurve ncVal when ncVal.IsRational:
        {
          return JObject.FromObject(new
          {
            type = "nurbscurve",
            data = new
            {
              rational = ncVal.IsRational,
              order = ncVal.Order,
              pointcount = ncVal.Points.Count,
              knots = ncVal.Knots.ToArray(),
              points = ncVal.Points.Select(p => new[]
              {
                p.Location.X,
                p.Location.Y,
                p.Location.Z
              }).ToArray(),
              weights = ncVal.Points.Select(p => p.Weight)
            }
          });
        }
        // Non-rational curves carry no "weights" key; Deserialize reads weights only when
        // "rational" is true, so none are needed.
        case NurbsCurve ncVal:
        {
          return JObject.FromObject(new
          {
            type = "nurbscurve",
            data = new
            {
              rational = ncVal.IsRational,
              order = ncVal.Order,
              pointcount = ncVal.Points.Count,
              knots = ncVal.Knots.ToArray(),
              points = ncVal.Points.Select(p => new[]
              {
                p.Location.X,
                p.Location.Y,
                p.Location.Z
              }).ToArray()
            }
          });
        }
        // Like the curve cases, the rational surface case precedes the plain one and adds one
        // weight per control point.
        case NurbsSurface nsVal when nsVal.IsRational:
        {
          return JObject.FromObject(new
          {
            type = "nurbssurface",
            data = new
            {
              rational = nsVal.IsRational,
              order = new[] {nsVal.OrderU, nsVal.OrderV },
              pointcount = new[] {nsVal.Points.CountU, nsVal.Points.CountV },
              knots_u = nsVal.KnotsU.ToArray(),
              knots_v = nsVal.KnotsV.ToArray(),
              points = nsVal.Points.Select(p => new[]
              {
                p.Location.X,
                p.Location.Y,
                p.Location.Z
              }).ToArray(),
              weights = nsVal.Points.Select(p => p.Weight)
            }
          });
        }
        // The point and count arrays are written in the same shape the "nurbssurface" branch of
        // Deserialize reads.
        case NurbsSurface nsVal:
        {
          return JObject.FromObject(new
          {
            type = "nurbssurface",
            data = new
            {
              rational = nsVal.IsRational,
              order = new[] { nsVal.OrderU, nsVal.OrderV },
              pointcount = new[] { nsVal.Points.CountU, nsVal.Points.CountV },
              knots_u = nsVal.KnotsU.ToArray(),
              knots_v = nsVal.KnotsV.ToArray(),
              points = nsVal.Points.Select(p => new[]
              {
                p.Location.X,
                p.Location.Y,
                p.Location.Z
              }).ToArray()
            }
          });
        }
        // Any other value, null included, leaves the switch and goes to the base class.
        default:
          break;
      }

      // Is it defined in base class? If not, continue...
      res = base.Serialize(elem);

      // The base result is returned whether or not it is null, so a value no serializer handles
      // comes back as null.
      if (res != null)
        return res;

      return null;
    }
  }
}
