using Newtonsoft.Json;

using Rhino.Geometry;

using ElviDex.Public.Assets;
using ElviDex.Public.Extensions;
using ElviDex.Public.Geometry;
using ElviDex.Public.Gltf;
using ElviDex.Public.Material;
using ElviDex.Public.Misc;
using ElviDex.Public.Rhino.Gltf;
using System.Collections.Generic;
using System.Linq;

namespace ElviDex.Public.Rhino.Assets
{
    /// <summary>
    /// Collects multiple rhino mesh objects together with a group name.
    /// That means each time a mesh is added a corresponding named node is added to be 
    /// added to the glTF model. The mesh should have vertex colors and normals already computed
    /// to avoid unexpected results. Expanding vertex attribute buffers are not supported at this point.
    /// </summary>
    public class RhGltfGeometryAssetBuilder : IRhGltfGeometryAssetBuilder
    {
        #region Construction and destruction

        public RhGltfGeometryAssetBuilder()
        {
            RhBoundingBox = global::Rhino.Geometry.BoundingBox.Unset;
        }

        public IRhGltfNodeFromMeshBuilder RhGltfNodeFromMeshBuilder { private get; set; }

        public IGltfV1ComponentFactory GltfV1ComponentFactory { private get; set; }

        public bool AddGeometry(object geometry, string group, IMaterial material)
        {
            if (!IsSupportedGeometry(geometry))
                return false;

            if (group == null)
                group = "";

            if (geometry is Mesh mesh)
            {
                // We do that right away because the reference runtime mesh
                // might change when adding the mesh to the gltf helper file
                // local bounding boxes are automatically applied in local space
                MergeBoundingBoxToGroup(mesh, group);
                return RhGltfNodeFromMeshBuilder.AddMeshToNamedNode(mesh, group, material);
            }

            return false;
        }

        #endregion

        #region Accessors

        /// <summary>
        /// The current bounding box of all meshes 
        /// </summary>
        global::Rhino.Geometry.BoundingBox RhBoundingBox { get; set; }
        public bool HasBoundingBox
        {
            get
            {
                return RhBoundingBox.IsValid;
            }
        }

        public IBoundingBoxFactory BoundingBoxFactory { private get; set; }

        void MergeBoundingBoxToGroup(GeometryBase obj, string group)
        {
            var instanceDefinitionTransforms = RhGltfNodeFromMeshBuilder.GetTransformationsForNamedNode(group);
            var boundingBox = global::Rhino.Geometry.BoundingBox.Unset;
            foreach (var transform in instanceDefinitionTransforms)
                boundingBox.Union(obj.GetBoundingBox(transform));

            if (boundingBox.IsValid)
                RhBoundingBox = global::Rhino.Geometry.BoundingBox.Union(RhBoundingBox, boundingBox);
        }

        public IBoundingBox BoundingBox
        {
            get
            {
                if (!HasBoundingBox)
                    // Use BoundingBoxFactory only indirectly to avoid dll references beside IBoundingBoxable!
                    return BoundingBoxFactory.BoundingBox(null, null);

                return BoundingBoxFactory.BoundingBox(RhBoundingBox.Min.ToDoubleArray(), RhBoundingBox.Max.ToDoubleArray());
            }
        }

        public IAssetTypedFactory AssetFactory { private get; set; }

        public IAssetUtilities AssetUtilities { private get; set; }

        public bool HasGeometry
        {
            get { return RhGltfNodeFromMeshBuilder.HasMeshes; }
        }

        public IAssetGeometry CreateAsset(bool glTFv1 = true)
        {
            IEnumerable<IGltfV1Node> nodes = RhGltfNodeFromMeshBuilder.CreateNodes(glTFv1);
            IGltfV1Asset glTFv1file = GltfV1ComponentFactory.GltfV1Asset(nodes, null);

            return AssetFactory.CreateAssetGeometry
            (
                stream: glTFv1 ? glTFv1file.CreateBinaryGltfV1() : glTFv1file.CreateBinaryGltfV2(),
                boundingBox: BoundingBox,
                contentType: AssetUtilities.ContentTypeFromFileName("glb")
            );
        }

        public bool IsSupportedGeometry(object geometry)
        {
            if (geometry is Mesh)
                return true;

            return false;
        }

        /// <summary>
        /// Set list of transformations for the node with given name.
        /// Nothing is changed if transformations were already set for the node.
        /// </summary>
        /// <param name="group">The name of the node</param>
        /// <param name="transforms">The matrix data of the transformations</param>
        public bool SetTransformationsForGroup(string group, HashSet<global::Rhino.Geometry.Transform> transforms)
        {
            if (RhGltfNodeFromMeshBuilder.HasTransformationsForNamedNode(group))
                return false;

            RhGltfNodeFromMeshBuilder.SetTransformationsForNamedNode(transforms, group);
            return true;
        }

        #endregion
    }
}
