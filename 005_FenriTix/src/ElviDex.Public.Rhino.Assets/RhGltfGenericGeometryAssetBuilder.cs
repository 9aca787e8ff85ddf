/*
 * Accepts arbitrary Rhino geometry for a glTF asset. Anything the wrapped discrete builder already
 * takes is passed straight to it; anything else goes to the discretizer, which tries to turn it
 * into a mesh, then a polyline, then a point, and the first successful conversion is passed on.
 * The class keeps no geometry, transforms or bounding box of its own, so HasGeometry, BoundingBox
 * and CreateAsset just read through to the discrete builder. IsSupportedGeometry applies the same
 * order of checks, using the discretizer's CanBeConverted tests instead of real conversions.
 */
using Rhino.Geometry;
using ElviDex.Common.Rhino.Geometry;
using ElviDex.Public.Assets;
using ElviDex.Public.Geometry;
using ElviDex.Public.Gltf;
using ElviDex.Public.Material;
using System.Collections.Generic;

namespace ElviDex.Public.Rhino.Assets
{
    public class RhGltfGenericGeometryAssetBuilder :
        IRhGltfGenericGeometryAssetBuilder
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public RhGltfGenericGeometryAssetBuilder(
            IRhGltfDiscreteGeometryAssetBuilder rhGltfDiscreteGeometryAssetBuilder,
            IRhGeometryDiscretizer rhGeometryDiscretizer
        )
        {
            RhGltfDiscreteGeometryAssetBuilder = rhGltfDiscreteGeometryAssetBuilder;
            RhGeometryDiscretizer = rhGeometryDiscretizer;
        }


        private IRhGltfDiscreteGeometryAssetBuilder RhGltfDiscreteGeometryAssetBuilder { get; set; }

        private IRhGeometryDiscretizer RhGeometryDiscretizer { get; set; }


        // IRhGeometryAssetBuilderBase

        /// <inheritdoc/>
        public bool HasGeometry
        {
            get => RhGltfDiscreteGeometryAssetBuilder.HasGeometry;
        }

        /// <inheritdoc/>
        public bool HasBoundingBox
        {
            get => RhGltfDiscreteGeometryAssetBuilder.HasBoundingBox;
        }

        /// <inheritdoc/>
        public IBoundingBox BoundingBox
        {
            get => RhGltfDiscreteGeometryAssetBuilder.BoundingBox;
        }

        /// <inheritdoc/>
        public bool AddGeometry(object geometry, string group, IMaterial material)
        {
            // Types the discrete builder accepts natively go through without conversion.
            if (RhGltfDiscreteGeometryAssetBuilder.IsSupportedGeometry(geometry))
                return RhGltfDiscreteGeometryAssetBuilder.AddGeometry(geometry, group, material);

            // The order sets precedence: an object convertible to several forms always becomes a
            // mesh. A polyline is tried only if mesh conversion fails, then a point. The discrete
            // builder's result is returned directly, so if an add fails after a successful
            // conversion, no other form is tried.
            if (RhGeometryDiscretizer.TryConvertToMesh(geometry, out Mesh convertedMesh))
                return RhGltfDiscreteGeometryAssetBuilder.AddGeometry(convertedMesh, group, material);

            if (RhGeometryDiscretizer.TryConvertToPolyline(geometry, out Polyline convertedPolyline))
                return RhGltfDiscreteGeometryAssetBuilder.AddGeometry(convertedPolyline, group, material);

            Point3d convertedPoint = default;
            if (RhGeometryDiscretizer.TryConvertToPoint(geometry, out convertedPoint))
                return RhGltfDiscreteGeometryAssetBuilder.AddGeometry(convertedPoint, group, material);

            // Reached only when no native type or conversion applies; nothing is added and the
            // bounding box is unchanged.
            return false;
        }

        /// <inheritdoc/>
        public IAssetGeometry CreateAsset(IGltfBuilderOptions options)
        {
            return RhGltfDiscreteGeometryAssetBuilder.CreateAsset(options);
        }

        /// <inheritdoc/>
        public bool IsSupportedGeometry(object geometry)
        {
            if (RhGltfDiscreteGeometryAssetBuilder.IsSupportedGeometry(geometry))
                return true;
            if (RhGeometryDiscretizer.CanBeConvertedToMesh(geometry))
                return true;
            if (RhGeometryDiscretizer.CanBeConvertedToPolyline(geometry))
                return true;
            if (RhGeometryDiscretizer.CanBeConvertedToPoint(geometry))
                return true;
            return false;
        }

        // IRhGltfGenericGeometryAssetBuilder

        /// <inheritdoc/>
        public bool SetTransformationsForGroup(string group, HashSet<Transform> transforms)
        {
            // The discrete builder stores one transform set per group and returns false if the
            // group already has one.
            return RhGltfDiscreteGeometryAssetBuilder.SetTransformationsForGroup(group, transforms);
        }

        /// <inheritdoc/>
        public bool MaterialIsSupportedForGeometry(object geometry)
        {
            // Materials and transformations are reported as supported for every object that can be
            // added, including objects that only become meshes, polylines or points after
            // conversion.
            return IsSupportedGeometry(geometry);
        }

        /// <inheritdoc/>
        public bool TransformationIsSupportedForGeometry(object geometry)
        {
            return IsSupportedGeometry(geometry);
        }

    }
}
