/*
 * Builds every sdgTF component by calling its constructor with the given arguments, without
 * checks. Polylines, Bezier curves, point arrays and surface patches also get the array converter
 * held here. Transforms, spheres, cylinders, circles, arcs, their lists and the buffer do not.
 * Simple shapes reach the asset only through the list methods. The asset then takes the buffer,
 * the four geometry sequences and the four lists, so all of these have to be built before it.
 */
using ElviDex.Public.Misc;
using System.Collections.Generic;

namespace ElviDex.Public.Sdgtf
{
    /// <summary>
    /// Creates the sdgTF components with their constructors; the geometries serialize their floats with the array converter.
    /// </summary>
    public class SdgtfComponentFactory : ISdgtfComponentFactory
    {
        /// <summary>
        /// The one converter is shared by every geometry this factory creates.
        /// </summary>
        public SdgtfComponentFactory(IArrayConverter arrayConverter)
        {
            ArrayConverter = arrayConverter;
        }

        private IArrayConverter ArrayConverter { get; set; }

        /// <summary>
        /// Each call returns a new buffer. Nothing here ties it to an asset until it is passed to
        /// SdgtfAsset.
        /// </summary>
        public ISdgtfBuffer SdgtfBuffer() => new SdgtfBuffer();

        public ISdgtfTransform SdgtfTransform(float[] matrix) => new SdgtfTransform(matrix);

        public ISdgtfPolyline SdgtfPolyline(float[] vertices, IEnumerable<ISdgtfTransform> transformations = null)
            => new SdgtfPolyline(vertices, transformations, ArrayConverter);

        public ISdgtfBezierCurve SdgtfBezierCurve(float[] controlPoints, float[] weights, float[] knots, uint degree, IEnumerable<ISdgtfTransform> transformations = null)
            => new SdgtfBezierCurve(controlPoints, weights, knots, degree, transformations, ArrayConverter);

        public ISdgtfPointArray SdgtfPointArray(float[] points, IEnumerable<ISdgtfTransform> transformations = null)
            => new SdgtfPointArray(points, transformations, ArrayConverter);

        /// <summary>
        /// Arguments go to the constructor in the same order, so the U and V values must not be
        /// swapped. Whether the control point counts match the arrays is not checked here.
        /// </summary>
        public ISdgtfSurfacePatch SdgtfSurfacePatch(float[] controlPoints, float[] weights, float[] knotsU, float[] knotsV, uint degreeU, uint degreeV, uint cpCountU, uint cpCountV, IEnumerable<ISdgtfTransform> transformations = null)
            => new SdgtfSurfacePatch(controlPoints, weights, knotsU, knotsV, degreeU, degreeV, cpCountU, cpCountV, transformations, ArrayConverter);

        /// <summary>
        /// Spheres, cylinders, circles and arcs carry only their values and no id. They reach the
        /// asset through the list methods below.
        /// </summary>
        public ISdgtfSphere SdgtfSphere(float[] center, float radius) => new SdgtfSphere(center, radius);

        public ISdgtfCylinder SdgtfCylinder(float[] bottom, float[] top, float radius) => new SdgtfCylinder(bottom, top, radius);

        public ISdgtfCircle SdgtfCircle(float[] center, float[] xaxis, float[] yaxis, float radius) => new SdgtfCircle(center, xaxis, yaxis, radius);

        public ISdgtfArc SdgtfArc(float[] center, float[] xaxis, float[] yaxis, float radius, float minAngle, float maxAngle)
            => new SdgtfArc(center, xaxis, yaxis, radius, minAngle, maxAngle);

        public ISdgtfSphereList SdgtfSphereList(IEnumerable<ISdgtfSphere> spheres) => new SdgtfSphereList(spheres);

        public ISdgtfCylinderList SdgtfCylinderList(IEnumerable<ISdgtfCylinder> cylinders) => new SdgtfCylinderList(cylinders);

        public ISdgtfCircleList SdgtfCircleList(IEnumerable<ISdgtfCircle> circles) => new SdgtfCircleList(circles);

        public ISdgtfArcList SdgtfArcList(IEnumerable<ISdgtfArc> arcs) => new SdgtfArcList(arcs);

        public ISdgtfAsset SdgtfAsset(
            ISdgtfBuffer binaryBuffer,
            IEnumerable<ISdgtfPolyline> polylines,
            IEnumerable<ISdgtfBezierCurve> bezierCurves,
            IEnumerable<ISdgtfPointArray> pointArrays,
            IEnumerable<ISdgtfSurfacePatch> surfacePatches,
            ISdgtfSphereList spheres,
            ISdgtfCylinderList cylinders,
            ISdgtfCircleList circles,
            ISdgtfArcList arcs)
            => new SdgtfAsset(binaryBuffer, polylines, bezierCurves, pointArrays, surfacePatches, spheres, cylinders, circles, arcs);
    }
}
