/*
 * Adapts Grasshopper values to the Rhino geometry asset builder. Incoming objects are first
 * converted to Rhino objects through GhCasting, and everything else, including the bounding box
 * and asset creation, is delegated unchanged to RhGeometryAssetBuilder. Both injected properties
 * must be set before any member is used.
 */
using System.Collections.Generic;

using ElviDex.Public.Assets;
using ElviDex.Public.Geometry;
using ElviDex.Public.Grasshopper.Utilities;
using ElviDex.Public.Material;
using ElviDex.Public.Rhino.Assets;

namespace ElviDex.Public.Grasshopper.Assets
{
    /// <summary>
    /// Collects multiple Rhino GeometryBase objects together with a group name.
    /// That means each time an object is added a corresponding named node is added to be 
    /// added to the glTF model.
    /// </summary>
    public class GhGeometryAssetBuilder : IGhGeometryAssetBuilder
    {
        public bool HasGeometry { get { return RhGeometryAssetBuilder.HasGeometry; } }
        public IRhGeometryAssetBuilder RhGeometryAssetBuilder { private get; set; }
        public IGhCasting GhCasting { private get; set; }

        public bool HasBoundingBox => RhGeometryAssetBuilder.HasBoundingBox;
        public IBoundingBox BoundingBox => RhGeometryAssetBuilder.BoundingBox;

        public bool AddGeometry(object gh_geometry, string group, IMaterial material)
        {
            object rg_obj = null;
            // When the cast fails, nothing is added and false is returned, so inputs that cannot
            // be converted are reported the same way as unsupported geometry.
            if (!GhCasting.GetRhCommonObjectFromGhObject(gh_geometry, ref rg_obj))
                return false;

            return RhGeometryAssetBuilder.AddGeometry(rg_obj, group, material);
        }

        public IAssetGeometry CreateAsset(bool glTFv1 = true)
        {
            return RhGeometryAssetBuilder.CreateAsset(glTFv1);
        }

        public bool IsSupportedGeometry(object gh_geometry)
        {
            object geometry = null;
            // An object that cannot be cast counts as unsupported, and the Rhino builder is never
            // asked.
            if (!GhCasting.GetRhCommonObjectFromGhObject(gh_geometry, ref geometry))
                return false;
            return RhGeometryAssetBuilder.IsSupportedGeometry(geometry);
        }

        public bool SetTransformationsForGroup(string group, HashSet<global::Rhino.Geometry.Transform> transforms)
        {
            // The group name is passed on as given, without any casting.
            return RhGeometryAssetBuilder.SetTransformationsForGroup(group, transforms);
        }
    }
}
