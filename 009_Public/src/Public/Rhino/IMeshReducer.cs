using System.Collections.Generic;
using Rhino.Geometry;
using ElviDex.Public.Logging;

namespace ElviDex.Public.Rhino
{
    /// <summary>
    /// Methods to reduce the number of faces/vertices of a given mesh to a maximum.
    /// </summary>
    public interface IMeshReducer : ILoggable
    {
        IEnumerable<Mesh> SplitAndReduceToMaxVertexCount(
            Mesh mesh,
            int maxVertexCount = 65535,
            MeshReductionStrategy strategy = MeshReductionStrategy.Split);
        
        /// <summary>
        /// Returns a list of meshes where the max face number is determined by the given limit value, all
        /// attributes except for the face topology are resolved (vertices are copied)
        /// </summary>
        /// <param name="m">The mesh to split</param>
        /// <param name="faceLimit">Must be positive</param>
        /// <returns>IEnumerable type split meshes' (m) geometries</returns>
        IEnumerable<Mesh> SplitToMaxFaceCount(Mesh m, int faceLimit);

        /// <summary>
        ///
        /// We have two levels of attributes, Mesh.Vertices is also bounded to 65535
        /// 
        /// For each group 
        ///   set an upper bound mGroupFaceCountLimit
        ///   reduce the mesh to that upper bound using a planar strategy
        ///   the mesh should have already been split into pieces of MNumberTextures
        /// </summary>
        Mesh[] SplitToMaxVertexCount(
            Mesh mesh, 
            int maxVertexCount);
     }

    public enum MeshReductionStrategy
    {
        Reduce,
        RegionGrowing,
        ApproximatelyPlanar,
        Split,
        Faces,
        PROPORTIONAL,
        ReducePriorSplit
    }
}
