/*
 * Collects Rhino meshes, polylines and points into named groups of a node builder, keeps a running
 * bounding box of everything added, and on CreateAsset packs the nodes into a binary glTF stream.
 * Each group may carry a set of transforms stored in the node builder, and each object's box is
 * computed once per transform of its group, so every transformed copy is covered. The box is
 * computed when an object is added, from the group's transforms at that moment, and is not
 * recomputed later, so transforms should be set before the group's geometry is added. Export wraps
 * all nodes in one root node that rotates Rhino's Z-up space into glTF's Y-up space, and writes
 * glTF 1 or glTF 2 binary depending on the options.
 */
using Rhino.Geometry;
using ElviDex.Common.Assets;
using ElviDex.Public.Assets;
using ElviDex.Public.Extensions;
using ElviDex.Public.Gltf;
using ElviDex.Public.Geometry;
using ElviDex.Public.Material;
using ElviDex.Public.Misc;
using ElviDex.Public.Rhino.Gltf;
using System.Collections.Generic;

namespace ElviDex.Public.Rhino.Assets
{
    public class RhGltfDiscreteGeometryAssetBuilder :
        IRhGltfDiscreteGeometryAssetBuilder
    {

        /// <summary>
        /// Rotates +Z onto +Y about the origin, a quarter turn about the X axis: (0,0,1) maps to
        /// (0,1,0), and (0,1,0) maps to (0,0,-1).
        /// </summary>
        global::Rhino.Geometry.Transform TransformZUpToYUp = global::Rhino.Geometry.Transform.Rotation(
            new global::Rhino.Geometry.Vector3d(0, 0, 1),
            new global::Rhino.Geometry.Vector3d(0, 1, 0),
            new global::Rhino.Geometry.Point3d(0, 0, 0)
        );

        /// <summary>
        /// Constructor
        /// </summary>
        public RhGltfDiscreteGeometryAssetBuilder(
            IRhGltfNodeBuilder rhGltfNodeBuilder,
            IGltfV1ComponentFactory gltfV1ComponentFactory,
            IBoundingBoxFactory boundingBoxFactory,
            IAssetTypedFactory assetFactory,
            IAssetUtilities assetUtilities
        )
        {
            RhGltfNodeBuilder = rhGltfNodeBuilder;
            GltfV1ComponentFactory = gltfV1ComponentFactory;
            BoundingBoxFactory = boundingBoxFactory;
            AssetFactory = assetFactory;
            AssetUtilities = assetUtilities;

            // Starts as Unset, which is invalid, so HasBoundingBox reports false until a first
            // valid box is merged.
            RhBoundingBox = global::Rhino.Geometry.BoundingBox.Unset;
        }


        private IRhGltfNodeBuilder RhGltfNodeBuilder { get; set; }

        private IGltfV1ComponentFactory GltfV1ComponentFactory { get; set; }

        private IBoundingBoxFactory BoundingBoxFactory { get; set; }

        private IAssetTypedFactory AssetFactory { get; set; }

        private IAssetUtilities AssetUtilities { get; set; }


        // IRhGeometryAssetBuilderBase

        /// <inheritdoc/>
        public bool AddGeometry(object geometry, string group, IMaterial material)
        {
            // Unsupported types are rejected before the bounding box or the node builder is
            // touched.
            if (!IsSupportedGeometry(geometry))
                return false;

            // A null group and an empty group name end up in the same node.
            if (null == group)
                group = "";

            if (geometry is Mesh)
            {
                Mesh mesh = (Mesh)geometry;
                // The box is merged before the node builder receives the mesh, using the group's
                // transforms as they stand at this moment.
                MergeBoundingBoxToGroup(mesh, group);
                return RhGltfNodeBuilder.AddMeshToNamedNode(mesh, group, material);
            }

            if (geometry is Polyline)
            {
                Polyline polyline = (Polyline)geometry;
                MergeBoundingBoxToGroup(polyline, group);
                return RhGltfNodeBuilder.AddPolylineToNamedNode(polyline, group, material);
            }

            // Point3d is a struct; the cast unboxes a copy of the passed value.
            if (geometry is Point3d)
            {
                Point3d point = (Point3d)geometry;
                MergeBoundingBoxToGroup(point, group);
                return RhGltfNodeBuilder.AddPointToNamedNode(point, group, material);
            }

            // Should never get here
            return false;
        }

        /// <summary>
        /// Whole bounding box of all added geometry.
        /// </summary>
        private BoundingBox RhBoundingBox { get; set; }


        // IBoundingBoxable

        /// <inheritdoc/>
        public bool HasBoundingBox { get => RhBoundingBox.IsValid; }

        /// <summary>
        /// Merges the BoundingBox of the given geometry, with the transformations of the given group, into the whole BoundingBox.
        /// </summary>
        /// <param name="obj">Object which will be merged.</param>
        /// <param name="group">The group whose transformations are applied to the object.</param>
        private void MergeBoundingBoxToGroup(GeometryBase obj, string group)
        {
            // Meshes use this overload. GetBoundingBox(transform) returns the world-aligned box of
            // the transformed object without changing the object. Example: a unit cube at the
            // origin, with an identity transform and a translation by (10,0,0), yields a box from
            // (0,0,0) to (11,1,1).
            var transformations = RhGltfNodeBuilder.GetTransformationsForNamedNode(group);
            BoundingBox boundingBox = global::Rhino.Geometry.BoundingBox.Unset;

            foreach (var transform in transformations)
            {
                // Union changes the local struct in place; starting from Unset, the first union
                // takes the transformed box as it is.
                boundingBox.Union(obj.GetBoundingBox(transform));
            }

            // If the node builder returns no transforms for the group, the loop does not run, the
            // box stays invalid and the running box is unchanged.
            if (boundingBox.IsValid)
                RhBoundingBox = global::Rhino.Geometry.BoundingBox.Union(RhBoundingBox, boundingBox);
        }

        /// <summary>
        /// Merges the BoundingBox of the given polyline, with the transformations of the given group, into the whole BoundingBox.
        /// </summary>
        /// <param name="polyline">Polyline which will be merged.</param>
        /// <param name="group">The group whose transformations are applied to the polyline.</param>
        private void MergeBoundingBoxToGroup(Polyline polyline, string group)
        {
            var transformations = RhGltfNodeBuilder.GetTransformationsForNamedNode(group);
            BoundingBox boundingBox = global::Rhino.Geometry.BoundingBox.Unset;

            foreach (var transform in transformations)
            {
                // A polyline has no transformed-box query, and Transform changes it in place, so a
                // copy is transformed to keep the caller's polyline untouched for the node
                // builder.
                var polyCopy = polyline.Duplicate();
                polyCopy.Transform(transform);
                boundingBox.Union(polyCopy.BoundingBox);
            }

            if (boundingBox.IsValid)
                RhBoundingBox = global::Rhino.Geometry.BoundingBox.Union(RhBoundingBox, boundingBox);
        }

        /// <summary>
        /// Merges the given point, with the transformations of the given group, into the whole BoundingBox.
        /// </summary>
        /// <param name="point">Point which will be merged.</param>
        /// <param name="group">The group whose transformations are applied to the point.</param>
        private void MergeBoundingBoxToGroup(Point3d point, string group)
        {
            var transformations = RhGltfNodeBuilder.GetTransformationsForNamedNode(group);
            BoundingBox boundingBox = global::Rhino.Geometry.BoundingBox.Unset;

            foreach (var transform in transformations)
            {
                // Transform changes the point in place, so a copy is taken for each transform. One
                // point alone gives a zero-size box at that point.
                var pointCopy = new Point3d(point);
                pointCopy.Transform(transform);
                boundingBox.Union(pointCopy);
            }

            if (boundingBox.IsValid)
                RhBoundingBox = global::Rhino.Geometry.BoundingBox.Union(RhBoundingBox, boundingBox);
        }

        /// <inheritdoc/>
        public IBoundingBox BoundingBox
        {
            get
            {
                if (!HasBoundingBox)
                    return BoundingBoxFactory.BoundingBox(null, null);
                // Min and max are passed as x, y, z double arrays in Rhino's Z-up coordinates, not
                // rotated like the exported nodes.
                return BoundingBoxFactory.BoundingBox(RhBoundingBox.Min.ToDoubleArray(), RhBoundingBox.Max.ToDoubleArray());
            }
        }


        // IRhGeometryAssetBuilderBase: common
        /// <inheritdoc/>
        public bool HasGeometry
        {
            get => RhGltfNodeBuilder.HasGeometry;
        }

        /// <inheritdoc/>
        public IAssetGeometry CreateAsset(IGltfBuilderOptions options)
        {
            // Create nodes
            IEnumerable<IGltfV1Node> nodes = RhGltfNodeBuilder.CreateNodes(true, options);

            // Coordinate system conversion from Rhino (Z up) to glTF (Y up)
            var transformationZY = TransformZUpToYUp.ToFloatArray(false);
            // Child nodes keep Rhino coordinates; the root node named TransformZUpToYUp carries
            // the rotation matrix and becomes the asset's only top-level node. For glTF 2 the
            // content type "model/gltf-binary" is given explicitly; for glTF 1 null is passed, so
            // only the "glb" ending is available to derive it.
            IGltfV1Node rootNode = GltfV1ComponentFactory.GltfV1Node(nodes, "TransformZUpToYUp", transformationZY);

            // Create Gltf
            IGltfV1Asset gltfV1Asset = GltfV1ComponentFactory.GltfV1Asset(new List<IGltfV1Node> { rootNode }, null);

            // Return asset geometry
            return AssetFactory.CreateAssetGeometry(
                options.UseGlTFv1 ? gltfV1Asset.CreateBinaryGltfV1() : gltfV1Asset.CreateBinaryGltfV2(),
                BoundingBox,
                AssetUtilities.ContentTypeFromFileName("glb", options.UseGlTFv1 ? null : "model/gltf-binary"),
                "glb");
        }

        /// <inheritdoc/>
        public bool IsSupportedGeometry(object geometry)
        {
            // Only these three types are accepted; other geometry must be converted before it is
            // added here.
            if (geometry is Mesh)
                return true;
            if (geometry is Polyline)
                return true;
            if (geometry is Point3d)
                return true;
            return false;
        }

        // IRhGltfGeometryAssetBuilder
        /// <inheritdoc/>
        public bool SetTransformationsForGroup(string group, HashSet<Transform> transforms)
        {
            // Transforms can be set once per group: if the group already has them, the call
            // returns false and the existing set stays.
            if (RhGltfNodeBuilder.HasTransformationsForNamedNode(group))
                return false;
            RhGltfNodeBuilder.SetTransformationsForNamedNode(transforms, group);
            return true;
        }

        /// <inheritdoc/>
        public bool MaterialIsSupportedForGeometry(object geometry)
        {
            // Materials and transformations are accepted for exactly the three types that can be
            // added.
            return IsSupportedGeometry(geometry);
        }

        /// <inheritdoc/>
        public bool TransformationIsSupportedForGeometry(object geometry)
        {
            return IsSupportedGeometry(geometry);
        }

    }
}
