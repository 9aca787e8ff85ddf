/*
 * Grasshopper display component that inherits all inputs, preview drawing and the save menu from
 * the glTF 2.0 display base, and only supplies how the saved asset is built.
 */
using GH_IO.Serialization;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Types.Transforms;
using Rhino.Geometry;
using ElviDex.Public.Assets;
using ElviDex.Public.Grasshopper;
using ElviDex.Public.Grasshopper.Components;
using ElviDex.Public.Grasshopper.Goos;
using ElviDex.Public.Grasshopper.Parameters;
using ElviDex.Public.Rhino.Ui;
using System;
using System.Windows.Forms;

namespace DalraDor
{
    public class SdDisplayGeometryHierarchicalGltfComponent : SdDisplayGeometryGltfSingleBaseComponent
    {
        public override Guid ComponentGuid => GhOutputStaticComponentIds.ELVIDEX_DISPLAY_GEOMETRY_HIERARCHICAL_GLTF2_COMPONENT_ID;

        protected override IAssetGeometry CreateGltfV2Asset(IGH_Param geom_param, IGH_Param mat_param, out string report)
        {
            // Builds the saved asset from both parameters' current data with the hierarchical
            // builder; conversion warnings come back through report for the base to show.
            return SdGhDisplayComponentUtils.CreateHierarchicalGltfV2Asset(geom_param, mat_param, true, out report);
        }
    }
}
