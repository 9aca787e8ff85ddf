/*
 * Collects Rhino meshes into named groups and packages them as one binary glTF asset with a
 * bounding box. The injected node builder holds the meshes and each group's set of transforms.
 * This class filters the input, keeps a running box and assembles the result. Set a group's
 * transforms through SetTransformationsForGroup before adding meshes to it, because the box is
 * computed from those transforms when each mesh arrives. CreateAsset turns the node builder's
 * nodes into glTF v1 or v2 bytes, depending on the options.
 */
using Rhino.Geometry;
using ElviDex.Public.Assets;
using ElviDex.Public.Extensions;
using ElviDex.Public.Geometry;
using ElviDex.Public.Gltf;
using ElviDex.Public.Material;
using ElviDex.Public.Rhino.Gltf;
using System.Collections.Generic;

namespace ElviDex.Public.Rhino.Assets
{
    /// <summary>
    /// Holds no meshes itself; only the bounding box lives here, and everything else is delegated
    /// to the node builder.
    /// </summary>
    public class RhGltfMeshGeometryAssetBuilder : IRhGltfMeshGeometryAssetBuilder, IRhGeometryAssetBuilderBase, IBoundingBoxable
    {
        public RhGltfMeshGeometryAssetBuilder(
            IRhGltfNodeFromMeshBuilder rhGltfNodeFromMeshBuilder,
            IGltfV1ComponentFactory gltfV1ComponentFactory,
            IBoundingBoxFactory boundingBoxFactory,
            IAssetTypedFactory assetTypedFactory,
            Common.Assets.IAssetUtilities assetUtilities)
        {
            RhGltfNodeFromMeshBuilder = rhGltfNodeFromMeshBuilder;
            GltfV1ComponentFactory = gltfV1ComponentFactory;
            BoundingBoxFactory = boundingBoxFactory;
            AssetFactory = assetTypedFactory;
            AssetUtilities = assetUtilities;
            // Unset is an invalid box, so HasBoundingBox stays false until a mesh with at least
            // one group transform has been merged.
            RhBoundingBox = global::Rhino.Geometry.BoundingBox.Unset;
        }

        private IRhGltfNodeFromMeshBuilder RhGltfNodeFromMeshBuilder { get; set; }
        private IGltfV1ComponentFactory GltfV1ComponentFactory { get; set; }
        private IBoundingBoxFactory BoundingBoxFactory { get; set; }
        private IAssetTypedFactory AssetFactory { get; set; }
        private Common.Assets.IAssetUtilities AssetUtilities { get; set; }

        /// <summary>
        /// Add geometry to the asset
        /// </summary>
        /// <param name="geometry">The geometry to add</param>
        /// <param name="group">The group, which the geometry belongs to</param>
        /// <param name="material">The material to use, nullable</param>
        /// <returns>True if geometry is successfully added, otherwise false</returns>
        public bool AddGeometry(
            object geometry,
            string group,
            IMaterial material)
        {
            if (!IsSupportedGeometry(geometry))
                return false;

            // A null group is treated as the empty name, so it shares a node and a transform set
            // with meshes added under an empty string.
            if (group == null)
                group = "";

            if(geometry is Mesh mesh)
            {
                // The box is widened before the mesh reaches the node builder, so it grows even if
                // AddMeshToNamedNode then reports false.
                this.MergeBoundingBoxToGroup(mesh, group);
                return this.RhGltfNodeFromMeshBuilder.AddMeshToNamedNode(mesh, group, material);
            }

            return false;
        }

        /// <summary>
        /// The current bounding box (without transformations)
        /// </summary>
        private BoundingBox RhBoundingBox {  get; set; }
        public bool HasBoundingBox => this.RhBoundingBox.IsValid;

        /// <summary>
        /// Merge passed object's bounding box into the existing one of this builder
        /// using the transformations of the passed group.
        /// </summary>
        /// <param name="obj">The object to consider</param>
        /// <param name="group">The group of the object</param>
        private void MergeBoundingBoxToGroup(GeometryBase obj, string group)
        {
            // Each transform of the group places one copy of the mesh, and the box covers all of
            // those copies.
            var transforms = RhGltfNodeFromMeshBuilder.GetTransformationsForNamedNode(group);
            var bbox = global::Rhino.Geometry.BoundingBox.Unset;
            // If the group has no transforms, this loop does nothing and bbox stays Unset.
            foreach (var transform in transforms)
            {
                bbox.Union(obj.GetBoundingBox(transform));
            }
            // An invalid box, for example from a group without transforms, leaves the running box
            // unchanged.
            if(bbox.IsValid)
                this.RhBoundingBox = global::Rhino.Geometry.BoundingBox.Union(
                    this.RhBoundingBox,
                    bbox);
        }

        /// <summary>
        /// When nothing has been merged, min and max are both passed as null.
        /// </summary>
        public IBoundingBox BoundingBox => this.HasBoundingBox
            ? BoundingBoxFactory.BoundingBox(this.RhBoundingBox.Min.ToDoubleArray(), this.RhBoundingBox.Max.ToDoubleArray())
            : BoundingBoxFactory.BoundingBox(null, null);

        public bool HasGeometry => RhGltfNodeFromMeshBuilder.HasMeshes;

        /// <summary>
        /// Create a asset from the contained geometry
        /// </summary>
        /// <returns>An asset instance representing this component</returns>
        public IAssetGeometry CreateAsset(IGltfBuilderOptions options)
        {
            var nodes = RhGltfNodeFromMeshBuilder.CreateNodes(options);

            var gltfAsset = GltfV1ComponentFactory.GltfV1Asset(nodes);

            // The v1 output passes null as the type hint, while v2 passes the glb media type
            // model/gltf-binary; both use the glb extension.
            return  AssetFactory.CreateAssetGeometry(
                options.UseGlTFv1 ? gltfAsset.CreateBinaryGltfV1() : gltfAsset.CreateBinaryGltfV2(),
                BoundingBox,
                AssetUtilities.ContentTypeFromFileName("glb", options.UseGlTFv1 ? null : "model/gltf-binary"),
                "glb");
        }

        public bool IsSupportedGeometry(object geometry)
        {
            // Meshes
            if (geometry is Mesh)
                return true;

            return false;
        }

        /// <summary>
        /// Only the first call for a group takes effect; later calls return false and keep the
        /// existing set.
        /// </summary>
        public bool SetTransformationsForGroup(string group, HashSet<Transform> transforms)
        {
            if (RhGltfNodeFromMeshBuilder.HasTransformationsForNamedNode(group))
                return false;

            RhGltfNodeFromMeshBuilder.SetTransformationsForNamedNode(transforms, group);

            return true;
        }

        /// <summary>
        /// Materials and transformations are accepted for exactly the geometry AddGeometry takes,
        /// which is only Mesh.
        /// </summary>
        public bool MaterialIsSupportedForGeometry(object geometry)
        {
            return IsSupportedGeometry(geometry);
        }

        public bool TransformationIsSupportedForGeometry(object geometry)
        {
            return IsSupportedGeometry(geometry);
        }
    }
}
