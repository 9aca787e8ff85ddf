using Rhino.Geometry;
using ElviDex.Public.Assets;
using ElviDex.Public.Geometry;
using ElviDex.Public.Gltf;
using ElviDex.Public.Material;
using System;
using System.Collections.Generic;
using System.IO;

namespace ElviDex.Public.Rhino.Assets
{
    public class RhSdgtfGltfGeometryAssetBuilder : IRhSdgtfGltfGeometryAssetBuilder
    {

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="appendEmptySdgtf">Whether an empty .sdgtf file should be appended to the glTF asset. This is important to ensure correct update behavior of the ElviDexManager. Can be deactivated for debugging purposes. Visualization results will not differ.</param>
        public RhSdgtfGltfGeometryAssetBuilder(
            IRhGltfMeshGeometryAssetBuilder rhGltfMeshGeometryAssetBuilder,
            IRhSdgtfGeometryAssetBuilderTypedFactory rhSdgtfGeometryAssetBuilderTypedFactory,
            IAssetTypedFactory assetFactory,
            bool appendEmptySdgtf = true
        )
        {
            RhGltfMeshGeometryAssetBuilder = rhGltfMeshGeometryAssetBuilder;
            RhSdgtfGeometryAssetBuilderTypedFactory = rhSdgtfGeometryAssetBuilderTypedFactory;
            AssetFactory = assetFactory;
            AppendEmptySdgtf = appendEmptySdgtf;
        }

        #region IDisposable implementation
        public void Dispose()
        {
            if (RhSdgtfGeometryAssetBuilderTypedFactory != null && RhSdgtfGeometryAssetBuilder != null)
                RhSdgtfGeometryAssetBuilderTypedFactory.Release(RhSdgtfGeometryAssetBuilder);
        }
        #endregion


        private IRhGltfMeshGeometryAssetBuilder RhGltfMeshGeometryAssetBuilder { get; set; }

        private IRhSdgtfGeometryAssetBuilder RhSdgtfGeometryAssetBuilder { get; set; }

        private IRhSdgtfGeometryAssetBuilderTypedFactory RhSdgtfGeometryAssetBuilderTypedFactory { get; set; }

        private IAssetTypedFactory AssetFactory { get; set; }

        /// <inheritdoc/>
        public bool HasBoundingBox { get => true; }

        /// <summary>
        /// Lazily creates the RhSdgtfGeometryAssetBuilder instance (to ensure that the GltfMeshGeometryAssetBuilder was created first, to influence the elvidex file naming)
        /// </summary>
        private void CreateRhSdgtfGeometryAssetBuilder()
        {
            if (RhSdgtfGeometryAssetBuilder == null)
                RhSdgtfGeometryAssetBuilder = RhSdgtfGeometryAssetBuilderTypedFactory.Create(RhGltfMeshGeometryAssetBuilder);
        }

        /// <inheritdoc/>
        public IBoundingBox BoundingBox
        {
            get
            {
                CreateRhSdgtfGeometryAssetBuilder();

                return RhGltfMeshGeometryAssetBuilder.BoundingBox.Merge(RhSdgtfGeometryAssetBuilder.BoundingBox);
            }
        }

        /// <inheritdoc/>
        public bool AddGeometry(object geometry, string group, IMaterial material)
        {
            CreateRhSdgtfGeometryAssetBuilder();

            if (RhGltfMeshGeometryAssetBuilder.IsSupportedGeometry(geometry))
                return RhGltfMeshGeometryAssetBuilder.AddGeometry(geometry, group, material);

            if (RhSdgtfGeometryAssetBuilder.IsSupportedGeometry(geometry))
                return RhSdgtfGeometryAssetBuilder.AddGeometry(geometry, group);

            return false;
        }

        /// <inheritdoc/>
        public bool HasGeometry
        {
            get
            {
                CreateRhSdgtfGeometryAssetBuilder();
                return RhGltfMeshGeometryAssetBuilder.HasGeometry || RhSdgtfGeometryAssetBuilder.HasGeometry;
            }
        }

        /// <inheritdoc/>
        public bool AppendEmptySdgtf { get; set; }

        /// <inheritdoc/>
        public IAssetGeometry CreateAsset(IGltfBuilderOptions options)
        {
            // Create RhSdgtfGeometryAssetBuilder
            // But make sure the elvidex file name stays the same as the gltf name if possible
            CreateRhSdgtfGeometryAssetBuilder();

            // Create asset from RhGltfMeshGeometryAssetBuilder
            IAssetGeometry glbAsset = RhGltfMeshGeometryAssetBuilder.CreateAsset(options);

            // Early skip if no sdgtf should be created
            if (!AppendEmptySdgtf && !RhSdgtfGeometryAssetBuilder.HasGeometry)
                return glbAsset;

            // Create asset from RhSdgtfGeometryAssetBuilder
            IAssetGeometry sdgtfAsset = RhSdgtfGeometryAssetBuilder.CreateAsset();

            // Get streams
            Stream assetStream = glbAsset.Stream;
            assetStream.Seek(0, SeekOrigin.End);

            Stream sdgtfStream = sdgtfAsset.Stream;
            sdgtfStream.Seek(0, SeekOrigin.Begin);

            // Transfer sdgtf stream into glb stream
            sdgtfStream.CopyTo(assetStream);

            // Create new asset
            IAssetGeometry combinedAsset = AssetFactory.CreateAssetGeometry(assetStream, BoundingBox, glbAsset.ContentType, glbAsset.PreferredFileEnding, glbAsset.Properties);

            AssetFactory.Release(combinedAsset);

            return combinedAsset;
        }

        /// <inheritdoc/>
        public bool IsSupportedGeometry(object geometry)
        {
            // Create RhSdgtfGeometryAssetBuilder
            CreateRhSdgtfGeometryAssetBuilder();

            if (RhGltfMeshGeometryAssetBuilder.IsSupportedGeometry(geometry))
                return true;

            if (RhSdgtfGeometryAssetBuilder.IsSupportedGeometry(geometry))
                return true;

            return false;
        }

        /// <inheritdoc/>
        public bool SetTransformationsForGroup(string group, HashSet<Transform> transforms)
        {
            CreateRhSdgtfGeometryAssetBuilder();
            return RhGltfMeshGeometryAssetBuilder.SetTransformationsForGroup(group, transforms);
        }

        /// <inheritdoc/>
        public bool MaterialIsSupportedForGeometry(object geometry)
        {
            if (RhGltfMeshGeometryAssetBuilder.IsSupportedGeometry(geometry))
                return true;

            return false;
        }

        /// <inheritdoc/>
        public bool TransformationIsSupportedForGeometry(object geometry)
        {
            if (RhGltfMeshGeometryAssetBuilder.IsSupportedGeometry(geometry))
                return true;

            return false;
        }

    }
}
