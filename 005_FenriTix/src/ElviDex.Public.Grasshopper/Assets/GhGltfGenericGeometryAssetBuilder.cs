/*
 * Lets Grasshopper-side geometry be fed to a Rhino-side glTF generic geometry builder. Each method
 * that receives geometry first unwraps it through IGhCasting and passes only the unwrapped object
 * on. The remaining members forward straight to the wrapped builder. Apart from the two
 * collaborators, no state is kept here, so HasGeometry, the bounding box and the asset from
 * CreateAsset all reflect whatever earlier AddGeometry calls handed to the inner builder.
 */
using System.Collections.Generic;
using ElviDex.Public.Geometry;
using ElviDex.Public.Material;
using ElviDex.Public.Assets;
using ElviDex.Public.Rhino.Assets;
using ElviDex.Public.Grasshopper.Utilities;
using ElviDex.Public.Gltf;

namespace ElviDex.Public.Grasshopper.Assets
{
  public class GhGltfGenericGeometryAssetBuilder : IGhGltfGenericGeometryAssetBuilder
  {
    public GhGltfGenericGeometryAssetBuilder(IRhGltfGenericGeometryAssetBuilder rhGltfGenericGeometryAssetBuilder,
      IGhCasting ghCasting)
    {
      // Both collaborators are stored without null checks, so a null argument only shows up when a
      // member that uses it is called.
      RhGltfGenericGeometryAssetBuilder = rhGltfGenericGeometryAssetBuilder;
      GhCasting = ghCasting;
    }
    /// <summary>
    /// Read live from the inner builder on every access, never cached here.
    /// </summary>
    public bool HasGeometry => RhGltfGenericGeometryAssetBuilder.HasGeometry;
    private IRhGltfGenericGeometryAssetBuilder RhGltfGenericGeometryAssetBuilder { get; set; }
    private IGhCasting GhCasting { get; set; }
    public bool HasBoundingBox => RhGltfGenericGeometryAssetBuilder.HasBoundingBox;
    public IBoundingBox BoundingBox => RhGltfGenericGeometryAssetBuilder.BoundingBox;
    public bool AddGeometry(object gh_geometry, string group, IMaterial material)
    {
      object rc_geometry = null;
      // A failed unwrap returns false before the inner builder is touched, so false means either
      // the input could not be unwrapped or the inner builder rejected it.
      if (!GhCasting.UnwrapObjectFromGrasshopper(gh_geometry, ref rc_geometry))
        return false;

      return RhGltfGenericGeometryAssetBuilder.AddGeometry(rc_geometry, group, material);
    }
    public IAssetGeometry CreateAsset(IGltfBuilderOptions options)
    {
      return RhGltfGenericGeometryAssetBuilder.CreateAsset(options);
    }
    public bool IsSupportedGeometry(object gh_geometry)
    {
      object rc_geometry = null;
      // Input that cannot be unwrapped is reported as unsupported rather than raising an error;
      // the material and transformation checks below follow the same rule.
      if (!GhCasting.UnwrapObjectFromGrasshopper(gh_geometry, ref rc_geometry))
        return false;

      return RhGltfGenericGeometryAssetBuilder.IsSupportedGeometry(rc_geometry);
    }

    /// <summary>
    /// The transforms are already Rhino Transform values, so they pass through without unwrapping.
    /// </summary>
    public bool SetTransformationsForGroup(string group, HashSet<global::Rhino.Geometry.Transform> transforms)
    {
      return RhGltfGenericGeometryAssetBuilder.SetTransformationsForGroup(group, transforms);
    }

    public bool MaterialIsSupportedForGeometry(object gh_geometry)
    {
      object rc_geometry = null;
      if (!GhCasting.UnwrapObjectFromGrasshopper(gh_geometry, ref rc_geometry))
        return false;

      return RhGltfGenericGeometryAssetBuilder.MaterialIsSupportedForGeometry(rc_geometry);
    }

    public bool TransformationIsSupportedForGeometry(object gh_geometry)
    {
      object rc_geometry = null;
      if (!GhCasting.UnwrapObjectFromGrasshopper(gh_geometry, ref rc_geometry))
        return false;

      return RhGltfGenericGeometryAssetBuilder.TransformationIsSupportedForGeometry(rc_geometry);
    }
  }
}
