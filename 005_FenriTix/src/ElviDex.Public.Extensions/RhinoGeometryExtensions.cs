using Rhino.Geometry;

namespace ElviDex.Public.Extensions
{
    /// <summary>
    /// Conversions of Rhino geometry the glTF and sdgTF builders use.
    /// </summary>
    public static class RhinoGeometryExtensions
    {
        /// <summary>The point as [x, y, z].</summary>
        public static double[] ToDoubleArray(this Point3d point)
        {
            return new[] { point.X, point.Y, point.Z };
        }

        /// <summary>The point as [x, y, z] in single precision.</summary>
        public static float[] ToFloatArray(this Point3d point)
        {
            return new[] { (float)point.X, (float)point.Y, (float)point.Z };
        }

        /// <summary>Whether the mesh has a colour for each vertex.</summary>
        public static bool HasVertexColors(this Mesh mesh)
        {
            return mesh.VertexColors.Count > 0 && mesh.VertexColors.Count == mesh.Vertices.Count;
        }
    }
}
