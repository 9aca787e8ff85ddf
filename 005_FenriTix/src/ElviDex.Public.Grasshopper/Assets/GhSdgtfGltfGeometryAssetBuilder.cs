/*
 * Wraps a Rhino-side glTF geometry builder so that Grasshopper geometry can be added and queried
 * through it. Every geometry argument is unwrapped with IGhCasting first, and only a successful
 * unwrap reaches the inner builder. All other members, including AppendEmptySdgtf and CreateAsset,
 * are plain pass-throughs, so the produced asset reflects only what the inner builder accepted.
 * Disposing this object also disposes the inner builder, so that builder must not be used through
 * other references afterwards.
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
  public class GhSdgtfGltfGeometryAssetBuilder : IGhSdgtfGltfGeometryAssetBuilder
  {
    public GhSdgtfGltfGeometryAssetBuilder(IRhSdgtfGltfGeometryAssetBuilder rhSdgtfGltfGeometryAssetBuilder,
      IGhCasting ghCasting)
    {
      RhSdgtfGltfGeometryAssetBuilder = rhSdgtfGltfGeometryAssetBuilder;
      GhCasting = ghCasting;
    }

    public void Dispose()
    {
      // The null-conditional call makes Dispose do nothing when no inner builder was supplied,
      // whereas every other member would throw in that case.
      RhSdgtfGltfGeometryAssetBuilder?.Dispose();
    }

    public bool HasGeometry => RhSdgtfGltfGeometryAssetBuilder.HasGeometry;
    private IRhSdgtfGltfGeometryAssetBuilder RhSdgtfGltfGeometryAssetBuilder { get; set; }
    private IGhCasting GhCasting { get; set; }
    public bool HasBoundingBox => RhSdgtfGltfGeometryAssetBuilder.HasBoundingBox;
    public IBoundingBox BoundingBox => RhSdgtfGltfGeometryAssetBuilder.BoundingBox;
    /// <summary>
    /// Forwarded unchanged; this wrapper neither sets nor overrides it.
    /// </summary>
    public bool AppendEmptySdgtf => RhSdgtfGltfGeometryAssetBuilder.AppendEmptySdgtf;
    public bool AddGeometry(object gh_geometry, string group, IMaterial material)
    {
      object rc_geometry = null;
      // On a failed unwrap nothing is added and false is returned, which is the same result the
      // inner builder gives when it rejects the geometry.
      if (!GhCasting.UnwrapObjectFromGrasshopper(gh_geometry, ref rc_geometry))
        return false;

      return RhSdgtfGltfGeometryAssetBuilder.AddGeometry(rc_geometry, group, material);
    }
    public IAssetGeometry CreateAsset(IGltfBuilderOptions options)
    {
      return RhSdgtfGltfGeometryAssetBuilder.CreateAsset(options);
    }
    public bool IsSupportedGeometry(object gh_geometry)
    {
      object rc_geometry = null;
      // Unwrappable input counts as unsupported, and the material and transformation checks below
      // behave the same way.
      if (!GhCasting.UnwrapObjectFromGrasshopper(gh_geometry, ref rc_geometry))
        return false;

      return RhSdgtfGltfGeometryAssetBuilder.IsSupportedGeometry(rc_geometry);
    }

    public bool SetTransformationsForGroup(string group, HashSet<global::Rhino.Geometry.Transform> transforms)
    {
      return RhSdgtfGltfGeometryAssetBuilder.SetTransformationsForGroup(group, transforms);
    }

    public bool MaterialIsSupportedForGeometry(object gh_geometry)
    {
      object rc_geometry = null;
      if (!GhCasting.UnwrapObjectFromGrasshopper(gh_geometry, ref rc_geometry))
        return false;

      return RhSdgtfGltfGeometryAssetBuilder.MaterialIsSupportedForGeometry(rc_geometry);
    }

    public bool TransformationIsSupportedForGeometry(object gh_geometry)
    {
      object rc_geometry = null;
      if (!GhCasting.UnwrapObjectFromGrasshopper(gh_geometry, ref rc_geometry))
        return false;

      return RhSdgtfGltfGeometryAssetBuilder.TransformationIsSupportedForGeometry(rc_geometry);
    }
  }
}
