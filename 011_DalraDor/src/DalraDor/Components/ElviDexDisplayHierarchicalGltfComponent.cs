/*
 * Hidden, obsolete Grasshopper display component: its base class hands over the geometry and
 * material parameters, and this override delegates to the shared hierarchical glTF 2.0 helper,
 * returning the helper's report through the out argument.
 */
using Grasshopper.Kernel;

using ElviDex.Public.Assets;
using ElviDex.Public.Grasshopper.Components;
using System;

namespace DalraDor
{
  /// <summary>
  /// Component to display Rhino meshes in the settings panel of the session.
  /// </summary>
  [ObsoleteAttribute( "A newer version of this component provides improved rendering performance." )]
  public class OBSOLETE_SdDisplayGeometryHierarchicalGltfComponent : SdDisplayGeometryGltfSingleBaseComponent
  {
    public override Guid ComponentGuid => GhOutputStaticComponentIds.ELVIDEX_OBSOLETE_DISPLAY_GEOMETRY_HIERARCHICAL_GLTF2_COMPONENT_ID;

    /// <summary>
    /// Hidden exposure keeps it off the toolbar while existing definitions can still load it.
    /// </summary>
    public override GH_Exposure Exposure => GH_Exposure.hidden;

    protected override IAssetGeometry CreateGltfV2Asset( IGH_Param geom_param, IGH_Param mat_param, out string report )
    {
      return SdGhDisplayComponentUtils.CreateHierarchicalGltfV2Asset( geom_param, mat_param, false, out report );
    }
  }


}
