/*
 * Keeps an obsolete glTF display component loadable under a fixed id while hiding it from the
 * toolbar; its only own work is to supply the glTF v2 asset to the base class hook, by passing the
 * geometry and material parameters to the shared display utility.
 */
using System;
using Grasshopper.Kernel;
using SdGhPublicInterfaces.SdContainer;
using ElviDex.Public.Assets;
using ElviDex.Public.Container;
using ElviDex.Public.Model.Interfaces;
using ElviDex.Public.Grasshopper.Components;
using ElviDex.Public.Grasshopper.Utilities;
using ElviDex.Public.Grasshopper.Utilities.Interfaces;
using Grasshopper.Kernel.Parameters;
using ElviDex.Assets.Gltf;
using ElviDex.Public.Interfaces.Shared;

namespace DalraDor
{
    /// <summary>
    /// This class is obsolete and should not be used anymore.
    /// </summary>
    [Obsolete("A newer version of this component supports the \"name\" attribute for creating a hierarchy of scene tree nodes.")]
    public class SdDisplayGeometrySingleGltfComponent : SdDisplayGeometryGltfSingleBaseComponent
    {
        /// <summary>
        /// This id must stay fixed so that saved definitions can still find the component.
        /// </summary>
        public override Guid ComponentGuid => GhOutputStaticComponentIds.ELVIDEX_OBSOLETE_DISPLAY_GEOMETRY_SINGLE_GLTF2_COMPONENT_ID;

        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override IAssetGeometry CreateGltfV2Asset(IGH_Param geom_param, IGH_Param mat_param, out string report)
        {
            return SdGhDisplayComponentUtils.CreateGltfV2Asset(geom_param, mat_param, out report);
        }
    }
}
