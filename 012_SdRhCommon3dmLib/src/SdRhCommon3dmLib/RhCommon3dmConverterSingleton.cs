/*
 * Converts values and geometry between RhinoCommon and rhino3dm in both directions. Two tables
 * keyed by exact runtime type rebuild value types field by field through the small helpers at the
 * end. GeometryBase objects that the tables do not cover are moved by writing them into a 3dm file
 * with one library and reading it back with the other. The Is methods accept the same set of
 * inputs the Convert methods handle. Null or unsupported input converts to null.
 */
extern alias Rhino3dm;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RC = Rhino.Geometry;
using R3 = Rhino3dm::Rhino.Geometry;

namespace SdRhCommon3dmLib
{
    /// <summary>
    /// Converts between RhinoCommon and rhino3dm: the value types the platform pipeline gets and bakes (points,
    /// vectors, planes, lines, circles, rectangles, boxes, polylines) field by field, and geometry (curves, surfaces,
    /// breps, meshes, ...) through a 3dm file written by one library and read by the other.
    /// rhino3dm keeps its geometry in its native library (librhino3dm_native).
    /// </summary>
    public class RhCommon3dmConverterSingleton : IRhCommon3dmConverter
    {
        /// <summary>
        /// Lookups use obj.GetType(), so a key matches only that exact type.
        /// </summary>
        private readonly Dictionary<Type, Func<object, object>> ToR3dm;
        private readonly Dictionary<Type, Func<object, object>> ToRhinoCommon;

        public RhCommon3dmConverterSingleton()
        {
            // Each entry unboxes its input and rebuilds it from converted parts, for example a
            // Line from its two converted end points.
            ToR3dm = new Dictionary<Type, Func<object, object>>
            {
                { typeof(RC.Point3d), o => R3Point((RC.Point3d)o) },
                { typeof(RC.Vector3d), o => R3Vector((RC.Vector3d)o) },
                { typeof(RC.Plane), o => R3Plane((RC.Plane)o) },
                { typeof(RC.Line), o => new R3.Line(R3Point(((RC.Line)o).From), R3Point(((RC.Line)o).To)) },
                { typeof(RC.Circle), o => new R3.Circle(R3Plane(((RC.Circle)o).Plane), ((RC.Circle)o).Radius) },
                { typeof(RC.Rectangle3d), o => { var r = (RC.Rectangle3d)o; return new R3.Rectangle3d(R3Plane(r.Plane), R3Interval(r.X), R3Interval(r.Y)); } },
                { typeof(RC.Box), o => { var b = (RC.Box)o; return new R3.Box(R3Plane(b.Plane), R3Interval(b.X), R3Interval(b.Y), R3Interval(b.Z)); } },
                { typeof(RC.Polyline), o => new R3.Polyline(((RC.Polyline)o).Select(R3Point)) },
            };
            ToRhinoCommon = new Dictionary<Type, Func<object, object>>
            {
                { typeof(R3.Point3d), o => RcPoint((R3.Point3d)o) },
                { typeof(R3.Vector3d), o => RcVector((R3.Vector3d)o) },
                { typeof(R3.Plane), o => RcPlane((R3.Plane)o) },
                { typeof(R3.Line), o => new RC.Line(RcPoint(((R3.Line)o).From), RcPoint(((R3.Line)o).To)) },
                { typeof(R3.Circle), o => new RC.Circle(RcPlane(((R3.Circle)o).Plane), ((R3.Circle)o).Radius) },
                { typeof(R3.Rectangle3d), o => { var r = (R3.Rectangle3d)o; return new RC.Rectangle3d(RcPlane(r.Plane), RcInterval(r.X), RcInterval(r.Y)); } },
                { typeof(R3.Box), o => { var b = (R3.Box)o; return new RC.Box(RcPlane(b.Plane), RcInterval(b.X), RcInterval(b.Y), RcInterval(b.Z)); } },
                { typeof(R3.Polyline), o => new RC.Polyline(((R3.Polyline)o).Select(RcPoint)) },
            };
        }

        public bool IsRCommonObject(object obj)
        {
            // This matches what ConvertObjectToR3dm can handle: table types plus any RhinoCommon
            // GeometryBase.
            return obj != null && (ToR3dm.ContainsKey(obj.GetType()) || obj is RC.GeometryBase);
        }

        public bool IsR3dmType(Type type)
        {
            return type != null && (ToRhinoCommon.ContainsKey(type) || typeof(R3.GeometryBase).IsAssignableFrom(type));
        }

        public bool IsR3dmObject(object obj, bool asList = false)
        {
            // Without asList, a single object is checked by its own type.
            if (!asList)
                return obj != null && IsR3dmType(obj.GetType());
            // Strings are enumerable but are never treated as lists.
            if (!(obj is IEnumerable list) || obj is string)
                return false;
            var items = list.Cast<object>().ToList();
            // An empty list is false, and each item must itself be a rhino3dm object; items are
            // checked without asList, so nested lists fail.
            return items.Count > 0 && items.All(i => IsR3dmObject(i));
        }

        public object ConvertObjectToR3dm(object obj)
        {
            if (obj == null)
                return null;
            if (ToR3dm.TryGetValue(obj.GetType(), out var convert))
                return convert(obj);
            if (obj is RC.GeometryBase geometry)
            {
                // The geometry is written into an in-memory RhinoCommon 3dm, turned into bytes and
                // read by rhino3dm. The first object is duplicated so it outlives the file
                // disposed by the using block. An unreadable or empty file gives null.
                var file = new Rhino.FileIO.File3dm();
                file.Objects.Add(geometry, null);
                using (var r3File = Rhino3dm::Rhino.FileIO.File3dm.FromByteArray(file.ToByteArray()))
                    return r3File?.Objects.FirstOrDefault()?.Geometry?.Duplicate();
            }
            return null;
        }

        public object ConvertObjectToRhinoCommon(object obj, bool asList = false)
        {
            // Each item is converted on its own, so unsupported items become null entries. For
            // example, [rhino3dm Point3d(1,2,3), "x"] gives [RhinoCommon Point3d(1,2,3), null]; a
            // non-enumerable obj gives null.
            if (asList)
                return (obj as IEnumerable)?.Cast<object>().Select(o => ConvertObjectToRhinoCommon(o)).ToList();
            if (obj == null)
                return null;
            if (ToRhinoCommon.TryGetValue(obj.GetType(), out var convert))
                return convert(obj);
            if (obj is R3.GeometryBase geometry)
            {
                // This is the reverse round trip. The rhino3dm file is disposed once its bytes are
                // taken, and the geometry read by RhinoCommon is returned as is.
                using (var r3File = new Rhino3dm::Rhino.FileIO.File3dm())
                {
                    r3File.Objects.Add(geometry, null);
                    return Rhino.FileIO.File3dm.FromByteArray(r3File.ToByteArray())?.Objects.FirstOrDefault()?.Geometry;
                }
            }
            return null;
        }

        private static R3.Point3d R3Point(RC.Point3d p) => new R3.Point3d(p.X, p.Y, p.Z);
        private static R3.Vector3d R3Vector(RC.Vector3d v) => new R3.Vector3d(v.X, v.Y, v.Z);
        /// <summary>
        /// T0 and T1 are copied in order, so a decreasing interval stays decreasing.
        /// </summary>
        private static R3.Interval R3Interval(RC.Interval i) => new R3.Interval(i.T0, i.T1);
        /// <summary>
        /// All three axes are copied directly rather than derived from one another, so the plane
        /// keeps exactly the source frame.
        /// </summary>
        private static R3.Plane R3Plane(RC.Plane p) => new R3.Plane
        {
            Origin = R3Point(p.Origin), XAxis = R3Vector(p.XAxis), YAxis = R3Vector(p.YAxis), ZAxis = R3Vector(p.ZAxis)
        };

        private static RC.Point3d RcPoint(R3.Point3d p) => new RC.Point3d(p.X, p.Y, p.Z);
        private static RC.Vector3d RcVector(R3.Vector3d v) => new RC.Vector3d(v.X, v.Y, v.Z);
        private static RC.Interval RcInterval(R3.Interval i) => new RC.Interval(i.T0, i.T1);
        private static RC.Plane RcPlane(R3.Plane p) => new RC.Plane
        {
            Origin = RcPoint(p.Origin), XAxis = RcVector(p.XAxis), YAxis = RcVector(p.YAxis), ZAxis = RcVector(p.ZAxis)
        };
    }
}
