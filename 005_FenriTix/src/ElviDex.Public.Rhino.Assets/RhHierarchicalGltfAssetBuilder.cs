using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using ElviDex.Common.Assets;
using ElviDex.Common.Rhino.Geometry;
using ElviDex.Public.Assets;
using ElviDex.Public.Extensions;
using ElviDex.Public.Gltf;
using ElviDex.Public.Geometry;
using ElviDex.Public.Misc;
using ElviDex.Public.Material;
using ElviDex.Public.Rhino.Gltf;

namespace ElviDex.Public.Rhino.Assets
{
    public class RhHierarchicalGltfAssetBuilder : IRhHierarchicalGltfAssetBuilder, IBoundingBoxable
    {

        /// <summary>
        /// Rotation about the origin that maps Rhino's Z axis onto Y, i.e. (x, y, z) becomes (x, z,
        /// -y). For example, Rhino point (1, 2, 3) ends up at (1, 3, -2). It is applied only once,
        /// on the root node in CreateAsset, so the child nodes keep Rhino coordinates.
        /// </summary>
        global::Rhino.Geometry.Transform TransformZUpToYUp = global::Rhino.Geometry.Transform.Rotation(
            new global::Rhino.Geometry.Vector3d(0, 0, 1),
            new global::Rhino.Geometry.Vector3d(0, 1, 0),
            new global::Rhino.Geometry.Point3d(0, 0, 0)
        );

        /// <summary>
        /// Constructor
        /// </summary>
        public RhHierarchicalGltfAssetBuilder(
            IRhGeometryDiscretizer rhGeometryDiscretizer,
            IRhGltfHierarchicalNodeBuilder rhGltfHierarchicalNodeBuilder,
            IGltfV1ComponentFactory gltfV1ComponentFactory,
            IAssetTypedFactory assetFactory,
            IAssetUtilities assetUtilities,
            IBoundingBoxFactory boundingBoxFactory
        )
        {
            RhGeometryDiscretizer = rhGeometryDiscretizer;
            RhGltfHierarchicalNodeBuilder = rhGltfHierarchicalNodeBuilder;
            GltfV1ComponentFactory = gltfV1ComponentFactory;
            AssetFactory = assetFactory;
            AssetUtilities = assetUtilities;
            BoundingBoxFactory = boundingBoxFactory;
        }

        private IRhGeometryDiscretizer RhGeometryDiscretizer { get; set; }

        private IRhGltfHierarchicalNodeBuilder RhGltfHierarchicalNodeBuilder { get; set; }

        private IGltfV1ComponentFactory GltfV1ComponentFactory { get; set; }

        private IAssetTypedFactory AssetFactory { get; set; }

        private IAssetUtilities AssetUtilities { get; set; }

        private IBoundingBoxFactory BoundingBoxFactory { get; set; }


        // IRhGeometryAssetBuilderBase

        /// <inheritdoc/>
        public bool HasGeometry
        {
            // Taken from the node builder rather than from the bounds. This can differ from
            // HasBoundingBox, since the two are tracked separately.
            get => RhGltfHierarchicalNodeBuilder.HasGeometry;
        }

        /// <summary>
        /// Whole bounding box of all added geometry.
        /// </summary>
        private BoundingBox RhBoundingBox { get; set; } = global::Rhino.Geometry.BoundingBox.Unset;


        // IBoundingBoxable

        /// <inheritdoc/>
        public bool HasBoundingBox { get => RhBoundingBox.IsValid; }

        /// <inheritdoc/>
        public IBoundingBox BoundingBox
        {
            get
            {
                // With no valid bounds, for example before any geometry is added or when only
                // empty transformation sets were given, the factory receives null for both min and
                // max.
                if (!HasBoundingBox)
                    return BoundingBoxFactory.BoundingBox(null, null);
                return BoundingBoxFactory.BoundingBox(RhBoundingBox.Min.ToDoubleArray(), RhBoundingBox.Max.ToDoubleArray());
            }
        }


        // Methods to add different geometry.

        /// <summary>
        /// Merges the bounding box of the given geometry, transformed by each of the given transformations, into the whole bounding box.
        /// </summary>
        /// <param name="obj">Geometry whose bounding box is merged.</param>
        /// <param name="transformations">The matrices which are applied upon the given geometry. If no transformation is given only an identity matrix is used.</param>
        private void MergeBounding(GeometryBase obj, IEnumerable<Transform> transformations)
        {
            // Only null is replaced by identity. An empty set yields no boxes, so the geometry
            // adds nothing to the whole bounding box.
            if (transformations == null)
                transformations = new List<Transform>() { Transform.Identity };

            // Starts unset so the first transformed box is adopted as is and later ones widen it.
            BoundingBox doubleBounding = global::Rhino.Geometry.BoundingBox.Unset;

            foreach (var transformation in transformations)
                doubleBounding.Union(obj.GetBoundingBox(transformation));

            // The whole box is only touched when at least one transformation produced a valid box.
            if (doubleBounding.IsValid)
                RhBoundingBox = global::Rhino.Geometry.BoundingBox.Union(RhBoundingBox, doubleBounding);
        }

        /// <summary>
        /// Merges the bounding box of the given polyline, transformed by each of the given transformations, into the whole bounding box.
        /// </summary>
        /// <param name="polyline">Polyline whose bounding box is merged.</param>
        /// <param name="transformations">The matrices which are applied upon the given geometry. If no transformation is given only an identity matrix is used.</param>
        private void MergeBounding(Polyline polyline, IEnumerable<Transform> transformations)
        {
            if (transformations == null)
                transformations = new List<Transform>() { Transform.Identity };

            BoundingBox doubleBounding = global::Rhino.Geometry.BoundingBox.Unset;

            foreach (var transformation in transformations)
            {
                // Polyline.Transform changes the polyline in place. Working on a copy keeps the
                // caller's polyline untransformed for the node builder, which receives it together
                // with the same transformations.
                Polyline transformedPolyline = polyline.Duplicate();
                transformedPolyline.Transform(transformation);
                doubleBounding.Union(transformedPolyline.BoundingBox);
            }

            if (doubleBounding.IsValid)
                RhBoundingBox = global::Rhino.Geometry.BoundingBox.Union(RhBoundingBox, doubleBounding);
        }

        /// <summary>
        /// Merges the given point, transformed by each of the given transformations, into the whole bounding box.
        /// </summary>
        /// <param name="point">Point which is merged.</param>
        /// <param name="transformations">The matrices which are applied upon the given geometry. If no transformation is given only an identity matrix is used.</param>
        private void MergeBounding(Point3d point, IEnumerable<Transform> transformations)
        {
            if (transformations == null)
                transformations = new List<Transform>() { Transform.Identity };

            BoundingBox doubleBounding = global::Rhino.Geometry.BoundingBox.Unset;

            foreach (var transformation in transformations)
            {
                // The copy keeps the caller's point unchanged for each transformation, so every
                // transform starts from the original point.
                Point3d transformedPoint = new Point3d(point);
                transformedPoint.Transform(transformation);
                doubleBounding.Union(transformedPoint);
            }

            if (doubleBounding.IsValid)
                RhBoundingBox = global::Rhino.Geometry.BoundingBox.Union(RhBoundingBox, doubleBounding);
        }

        private bool AddMesh(Mesh mesh, string nodeName, IMaterial material, HashSet<Transform> transformations)
        {
            // Bounds are merged before the node builder runs and regardless of its result. The
            // whole box can therefore include geometry the builder rejected.
            MergeBounding(mesh, transformations);
            return RhGltfHierarchicalNodeBuilder.AddMesh(mesh, nodeName, material, transformations);
        }

        private bool AddPolyline(Polyline polyline, string nodeName, IMaterial material, HashSet<Transform> transformations)
        {
            MergeBounding(polyline, transformations);
            return RhGltfHierarchicalNodeBuilder.AddPolyline(polyline, nodeName, material, transformations);
        }

        private bool AddPoint(Point3d point, string nodeName, IMaterial material, HashSet<Transform> transformations)
        {
            MergeBounding(point, transformations);
            return RhGltfHierarchicalNodeBuilder.AddPoint(point, nodeName, material, transformations);
        }

        // IRhGltfHierarchicalGeometryAssetBuilder
        /// <inheritdoc/>
        public bool AddGeometry(object geometry, string nodeName, IMaterial material, HashSet<Transform> transformations)
        {
            // Native types come first, then conversions in the order mesh, polyline, point.
            // Geometry that converts to both a mesh and a polyline is always added as a mesh.
            // Unsupported input returns false and leaves the bounds untouched.
            if (geometry is Mesh mesh)
                return AddMesh(mesh, nodeName, material, transformations);

            if (geometry is Polyline polyline)
                return AddPolyline(polyline, nodeName, material, transformations);

            if (geometry is Point3d point)
                return AddPoint(point, nodeName, material, transformations);

            if (RhGeometryDiscretizer.TryConvertToMesh(geometry, out Mesh convertedMesh))
                return AddMesh(convertedMesh, nodeName, material, transformations);

            if (RhGeometryDiscretizer.TryConvertToPolyline(geometry, out Polyline convertedPolyline))
                return AddPolyline(convertedPolyline, nodeName, material, transformations);

            Point3d convertedPoints = default;
            if (RhGeometryDiscretizer.TryConvertToPoint(geometry, out convertedPoints))
                return AddPoint(convertedPoints, nodeName, material, transformations);

            return false;
        }

        /// <inheritdoc/>
        public IAssetGeometry CreateAsset(IGltfBuilderOptions options)
        {
            IEnumerable<IGltfV1Node> nodes = RhGltfHierarchicalNodeBuilder.CreateNodes(options);

            // Coordinate system conversion from Rhino (Z up) to glTF (Y up)
            var transformationZY = TransformZUpToYUp.ToFloatArray(false);
            // Every node from the node builder becomes a child of this single root, so the axis
            // conversion affects all geometry equally.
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

        /// <summary>
        /// Checks if the given geometry can be handled by this asset builder.
        /// </summary>
        /// <param name="geometry">The geometry (e.g. Mesh) that will be checked.</param>
        public bool IsSupportedGeometry(object geometry)
        {
            // Checks the same cases, in the same order, as AddGeometry. Keep both in step when
            // adding a geometry type.
            if (geometry is Mesh)
                return true;
            if (geometry is Polyline)
                return true;
            if (geometry is Point3d)
                return true;
            if (RhGeometryDiscretizer.CanBeConvertedToMesh(geometry))
                return true;
            if (RhGeometryDiscretizer.CanBeConvertedToPolyline(geometry))
                return true;
            if (RhGeometryDiscretizer.CanBeConvertedToPoint(geometry))
                return true;
            return false;
        }
    }
}
