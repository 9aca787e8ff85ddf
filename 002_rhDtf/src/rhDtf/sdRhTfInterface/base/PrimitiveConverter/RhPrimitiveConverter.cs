using System.Collections.Generic;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using Rhino.Geometry;
using ElviDex.Public.SdDtf.PrimitiveConverter;

namespace ElviDex.Public.Rhino.SdDtf.PrimitiveConverter
{
    public abstract class RhPrimitiveConverter<T> : PrimitiveConverter<T>
    {
        
        #region Rhino Geometry Serializer/Deserializer Functions

        /// <summary>
        /// Returns a new Point3d parsed from the JToken.
        /// </summary>
        protected Point3d ReadPoint(JToken jToken)
        {
            var arr = jToken.ToObject<List<double>>();
            return new Point3d(arr[0], arr.Count >= 2 ? arr[1] : 0, arr.Count >= 3 ? arr[2] : 0);
        }

        /// <summary>
        /// Returns a new JToken from a given Point3d.
        /// </summary>
        protected JToken WritePoint(Point3d v)
        {
            return new JArray(v.X, v.Y, v.Z);
        }
        
        /// <summary>
        /// Returns a new JToken from a given Vector3d.
        /// </summary>
        protected JToken WriteVector(Vector3d v)
        {
            return new JArray(v.X, v.Y, v.Z);
        }

        /// <summary>
        /// Returns a new Interval parsed from the JToken.
        /// </summary>
        protected Interval ReadInterval(JToken data_token)
        {
            var v1 = data_token.ToObject<List<double>>();
            return new Interval(v1[0], v1[1]);
        }
        
        /// <summary>
        /// Returns a new JToken from a given Interval.
        /// </summary>
        protected JToken WriteInterval(Interval intv)
        {
            return new JArray(intv.T0, intv.T1);
        }

        /// <summary>
        /// Returns a new JToken from a given Plane.
        /// </summary>
        protected JToken WritePlane(Plane plane)
        {
            var p = plane.Origin;
            var xAxis = plane.XAxis;
            var yAxis = plane.YAxis;
            return new JArray(WritePoint(p), WriteVector(xAxis), WriteVector(yAxis));
        }

        /// <summary>
        /// Returns a new Plane parsed from the JToken.
        /// </summary>
        protected Plane ReadPlane(JToken jObj)
        {
            var arr = jObj.ToObject<List<List<double>>>();
            var p = arr[0];
            var xAxis = arr[1];
            var yAxis = arr[2];
            return new Plane(new Point3d(p[0], p[1], p[2]), new Vector3d(xAxis[0], xAxis[1], xAxis[2]), new Vector3d(yAxis[0], yAxis[1], yAxis[2]));
        }

        /// <summary>
        /// Returns a new Circle parsed from the JToken.
        /// </summary>
        protected Circle ReadCircle(JToken data_token)
        {
            var plane = ReadPlane(data_token["plane"]);
            var radius = data_token.Value<double>("radius");
            return new Circle(plane, radius);
        }
        
        /// <summary>
        /// Returns a new JToken from a given Circle.
        /// </summary>
        protected JObject WriteCircle(Circle circle)
        {
            return JObject.FromObject(new
            {
                plane = WritePlane(circle.Plane),
                radius = circle.Radius
            });
        }

        #endregion
    }
}
