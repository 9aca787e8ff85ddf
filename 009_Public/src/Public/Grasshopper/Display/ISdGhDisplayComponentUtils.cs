/*
 * Contract for walking a Grasshopper geometry parameter together with a material parameter and
 * turning them into glTF 2 geometry assets, either flat or hierarchical, with a text report
 * returned through an out parameter.
 */
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ElviDex.Public.Assets;
using ElviDex.Public.Geometry;
using ElviDex.Public.Material;

namespace ElviDex.Public.Grasshopper.Display
{
    /// <summary>
    /// One item yielded by IterateParameterData: a named geometric goo with its material and a set
    /// of transformations, held in public mutable fields.
    /// </summary>
    public struct SdGhDisplayComponentUtilsIteratorData
    {
        public string Name;
        public IGH_GeometricGoo GeometricGoo;
        public IMaterial Material;
        public HashSet<global::Rhino.Geometry.Transform> Transformations;
    }

    public interface ISdGhDisplayComponentUtils
    {
        IEnumerable<SdGhDisplayComponentUtilsIteratorData> IterateParameterData(
            IGH_Param geometryParam,
            IGH_Param materialParam);

        IAssetGeometry CreateGltfV2Asset(IGH_Param geometryParam, IGH_Param materialParam, out string report);

        IAssetGeometry CreateHierarchicalGltfV2Asset(IGH_Param geometryParam, IGH_Param materialParam, bool mergeMeshes, out string report);
    }
}
