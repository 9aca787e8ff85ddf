/*
 * Converts Rhino geometry into sdgTF components. Points are flattened into interleaved
 * single-precision x, y, z arrays, and weights, knots, degrees and counts are narrowed to float or
 * uint before being handed to the injected factory. All coordinates lose double precision in the
 * cast.
 */
using System.Collections.Generic;
using System.Linq;
using ElviDex.Public.Extensions;
using ElviDex.Public.Sdgtf;
using Rhino.Geometry;

namespace ElviDex.Public.Rhino.Sdgtf
{
    public class RhSdgtfComponentFactory : IRhSdgtfComponentFactory
    {
        public RhSdgtfComponentFactory(ISdgtfComponentFactory sdgtfComponentFactory)
        {
            SdgtfComponentFactory = sdgtfComponentFactory;
        }

        private ISdgtfComponentFactory SdgtfComponentFactory { get; set; }

        /// <summary>
        /// Two points give six floats: [x0, y0, z0, x1, y1, z1].
        /// </summary>
        private static float[] Floats(IEnumerable<Point3d> points)
        {
            return points.SelectMany(p => p.ToFloatArray()).ToArray();
        }

        private static float[] Floats(Vector3d vector)
        {
            return new[] { (float)vector.X, (float)vector.Y, (float)vector.Z };
        }

        /// <summary>
        /// The polyline's vertices are flattened in order. A closed polyline keeps its repeated end
        /// point.
        /// </summary>
        public ISdgtfPolyline SdgtfPolyline(Polyline polyline)
        {
            return SdgtfComponentFactory.SdgtfPolyline(Floats(polyline));
        }

        /// <summary>
        /// The control point locations, their weights and the knots are passed as parallel arrays,
        /// so index i of the locations matches index i of the weights.
        /// </summary>
        public ISdgtfBezierCurve SdgtfBezierCurve(NurbsCurve curve)
        {
            return SdgtfComponentFactory.SdgtfBezierCurve(
                Floats(curve.Points.Select(p => p.Location)),
                curve.Points.Select(p => (float)p.Weight).ToArray(),
                curve.Knots.Select(k => (float)k).ToArray(),
                (uint)curve.Degree);
        }

        public ISdgtfPointArray SdgtfPointArray(IEnumerable<Point3d> points)
        {
            return SdgtfComponentFactory.SdgtfPointArray(Floats(points));
        }

        /// <summary>
        /// Control points are collected with u in the outer loop, so point (u, v) sits at index u *
        /// countV + v. Degrees are order minus one; for example, order 4 gives degree 3.
        /// </summary>
        public ISdgtfSurfacePatch SdgtfSurfacePatch(NurbsSurface surface)
        {
            var countU = surface.Points.CountU;
            var countV = surface.Points.CountV;
            var controlPoints = new List<ControlPoint>();
            for (int u = 0; u < countU; u++)
                for (int v = 0; v < countV; v++)
                    controlPoints.Add(surface.Points.GetControlPoint(u, v));

            return SdgtfComponentFactory.SdgtfSurfacePatch(
                Floats(controlPoints.Select(p => p.Location)),
                controlPoints.Select(p => (float)p.Weight).ToArray(),
                surface.KnotsU.Select(k => (float)k).ToArray(),
                surface.KnotsV.Select(k => (float)k).ToArray(),
                (uint)(surface.OrderU - 1),
                (uint)(surface.OrderV - 1),
                (uint)countU,
                (uint)countV);
        }

        public ISdgtfSphere SdgtfSphere(Sphere sphere)
        {
            return SdgtfComponentFactory.SdgtfSphere(sphere.Center.ToFloatArray(), (float)sphere.Radius);
        }

        /// <summary>
        /// The two end centres lie on the base plane's Z axis at Height1 and Height2. With heights
        /// 0 and 5, they are the origin and origin + 5·Z.
        /// </summary>
        public ISdgtfCylinder SdgtfCylinder(Cylinder cylinder)
        {
            var plane = cylinder.BasePlane;
            return SdgtfComponentFactory.SdgtfCylinder(
                (plane.Origin + plane.ZAxis * cylinder.Height1).ToFloatArray(),
                (plane.Origin + plane.ZAxis * cylinder.Height2).ToFloatArray(),
                (float)cylinder.Radius);
        }

        public ISdgtfCircle SdgtfCircle(Circle circle)
        {
            var plane = circle.Plane;
            return SdgtfComponentFactory.SdgtfCircle(plane.Origin.ToFloatArray(), Floats(plane.XAxis), Floats(plane.YAxis), (float)circle.Radius);
        }

        /// <summary>
        /// The arc is passed as plane, radius and its angle domain, measured from the plane's X
        /// axis.
        /// </summary>
        public ISdgtfArc SdgtfArc(Arc arc)
        {
            var plane = arc.Plane;
            return SdgtfComponentFactory.SdgtfArc(plane.Origin.ToFloatArray(), Floats(plane.XAxis), Floats(plane.YAxis), (float)arc.Radius,
                (float)arc.AngleDomain.Min, (float)arc.AngleDomain.Max);
        }
    }
}
