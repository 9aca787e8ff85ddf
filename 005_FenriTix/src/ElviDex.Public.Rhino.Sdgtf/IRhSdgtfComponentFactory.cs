using System.Collections.Generic;
using ElviDex.Public.Sdgtf;
using Rhino.Geometry;

namespace ElviDex.Public.Rhino.Sdgtf
{
    /// <summary>
    /// Makes the sdgTF components of Rhino geometry (through <see cref="ISdgtfComponentFactory"/>).
    /// </summary>
    public interface IRhSdgtfComponentFactory
    {
        ISdgtfPolyline SdgtfPolyline(Polyline polyline);

        /// <summary>
        /// A NURBS curve as an sdgTF (rational) Bezier curve: its control points, weights, knots and degree.
        /// </summary>
        ISdgtfBezierCurve SdgtfBezierCurve(NurbsCurve curve);

        ISdgtfPointArray SdgtfPointArray(IEnumerable<Point3d> points);

        /// <summary>
        /// A NURBS surface as an sdgTF surface patch: its control points (by U, then V), weights, knots, degrees and counts.
        /// </summary>
        ISdgtfSurfacePatch SdgtfSurfacePatch(NurbsSurface surface);

        ISdgtfSphere SdgtfSphere(Sphere sphere);

        ISdgtfCylinder SdgtfCylinder(Cylinder cylinder);

        ISdgtfCircle SdgtfCircle(Circle circle);

        ISdgtfArc SdgtfArc(Arc arc);
    }
}
