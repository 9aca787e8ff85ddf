/*
 * Keeps an older display-geometry component loadable under its own ID, while every behaviour apart
 * from the ID, exposure and asset creation comes from SdDisplayGeometryGltfSingleBaseComponent.
 * The one override with logic, CreateGltfV2Asset, forwards the geometry and material parameters to
 * SdGhDisplayComponentUtils and returns its asset and report unchanged.
 */
using System;

using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Parameters;


using RH = Rhino.Geometry;
using Grasshopper.Kernel.Parameters.Hints;
using Grasshopper.GUI.Codeblocks;
using Grasshopper.Kernel;
using ElviDex.Public.Grasshopper.Components;
using GH_IO.Serialization;
using System.Runtime.InteropServices;
using Rhino.Runtime.InteropWrappers;
using ElviDex.Public.Grasshopper.Parameters;
using ElviDex.Public.Grasshopper.Goos;
using IO = System.IO;
using ElviDex.Public.Grasshopper.Attributes;
using ElviDex.Public.Assets;

namespace DalraDor
{
    [Obsolete("A newer version of this component supports the \"name\" attribute for creating a hierarchy of scene tree nodes.", false)]
    public class OBSOLETE_SdDisplayGeometrySingleGltfComponent : SdDisplayGeometryGltfSingleBaseComponent
    {
        public override Guid ComponentGuid
        {
            // The ID comes from the shared GhOutputStaticComponentIds constants, and Grasshopper
            // matches saved instances through it.
            get { return GhOutputStaticComponentIds.ELVIDEX_OBSOLETE_DISPLAY_GEOMETRY_SINGLE_GLTF2_COMPONENT_ID; }
        }

        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.hidden; // display this obsolete component only when it exists, in order to support old legacy files
            }
        }

        /// <summary>
        /// The out parameter report is assigned by the utility call, so this override adds no
        /// handling of its own.
        /// </summary>
        protected override IAssetGeometry CreateGltfV2Asset(IGH_Param geom_param, IGH_Param mat_param, out string report)
        {
            return SdGhDisplayComponentUtils.CreateGltfV2Asset(geom_param, mat_param, out report);
        }
    }
}
