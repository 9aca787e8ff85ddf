using System.Collections.Generic;

namespace ElviDex.Public.Sdgtf
{
    /// <summary>
    /// Creates the sdgTF components: buffer, geometries, geometry lists and the asset.
    /// </summary>
    public interface ISdgtfComponentFactory
    {
        ISdgtfBuffer SdgtfBuffer();

        /// <param name="matrix">The transformation matrix values</param>
        ISdgtfTransform SdgtfTransform(float[] matrix);

        /// <param name="vertices">An array of floats (each three representing an xyz point)</param>
        /// <param name="transformations">Can be null or empty</param>
        ISdgtfPolyline SdgtfPolyline(float[] vertices, IEnumerable<ISdgtfTransform> transformations = null);

        ISdgtfBezierCurve SdgtfBezierCurve(float[] controlPoints, float[] weights, float[] knots, uint degree, IEnumerable<ISdgtfTransform> transformations = null);

        ISdgtfPointArray SdgtfPointArray(float[] points, IEnumerable<ISdgtfTransform> transformations = null);

        ISdgtfSurfacePatch SdgtfSurfacePatch(float[] controlPoints, float[] weights, float[] knotsU, float[] knotsV, uint degreeU, uint degreeV, uint cpCountU, uint cpCountV, IEnumerable<ISdgtfTransform> transformations = null);

        ISdgtfSphere SdgtfSphere(float[] center, float radius);

        ISdgtfCylinder SdgtfCylinder(float[] bottom, float[] top, float radius);

        ISdgtfCircle SdgtfCircle(float[] center, float[] xaxis, float[] yaxis, float radius);

        ISdgtfArc SdgtfArc(float[] center, float[] xaxis, float[] yaxis, float radius, float minAngle, float maxAngle);

        ISdgtfSphereList SdgtfSphereList(IEnumerable<ISdgtfSphere> spheres);

        ISdgtfCylinderList SdgtfCylinderList(IEnumerable<ISdgtfCylinder> cylinders);

        ISdgtfCircleList SdgtfCircleList(IEnumerable<ISdgtfCircle> circles);

        ISdgtfArcList SdgtfArcList(IEnumerable<ISdgtfArc> arcs);

        /// <summary>
        /// The asset writes its geometries to the buffer as it is created.
        /// </summary>
        ISdgtfAsset SdgtfAsset(
            ISdgtfBuffer binaryBuffer,
            IEnumerable<ISdgtfPolyline> polylines,
            IEnumerable<ISdgtfBezierCurve> bezierCurves,
            IEnumerable<ISdgtfPointArray> pointArrays,
            IEnumerable<ISdgtfSurfacePatch> surfacePatches,
            ISdgtfSphereList spheres,
            ISdgtfCylinderList cylinders,
            ISdgtfCircleList circles,
            ISdgtfArcList arcs);
    }
}
