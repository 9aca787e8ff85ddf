/*
 * Splits geometry between two builders. Geometry the injected glTF builder supports goes to it,
 * and other supported geometry goes to a sdgtf builder that is created lazily from the typed
 * factory, with the glTF builder as argument, the first time a member needs it. CreateAsset builds
 * the glb through the glTF builder and, unless appending is off and the sdgtf builder is empty,
 * appends the sdgtf bytes to the same stream. Dispose hands the lazily created builder back to the
 * factory.
 */
using System.Collections.Generic;
using System.IO;

using Rhino.Geometry;

using ElviDex.Public.Assets;
using ElviDex.Public.Extensions;
using ElviDex.Public.Geometry;
using ElviDex.Public.Gltf;
using ElviDex.Public.Material;

namespace ElviDex.Public.Rhino.Assets
{
    /// <summary>
    /// Collects multiple rhino mesh objects together with a group name.
    /// That means each time a mesh is added a corresponding named node is added to be 
    /// added to the glTF model. The mesh should have colors and normals already computed.
    /// Thus the vertex attribute buffers may expand when they contain different attributes.
    /// </summary>
    public class RhGeometryAssetBuilder : IRhGeometryAssetBuilder
    {
        #region Construction and destruction

        public IRhGltfGeometryAssetBuilder RhGltfGeometryAssetBuilder { private get; set; }
        /// <summary>
        /// Not injected: it is set only by CreateRhSdgtfGeometryAssetBuilder and released in
        /// Dispose.
        /// </summary>
        IRhSdgtfGeometryAssetBuilder RhSdgtfGeometryAssetBuilder { get; set; }
        public IRhSdgtfGeometryAssetBuilderTypedFactory RhSdgtfGeometryAssetBuilderTypedFactory { private get; set; }

        /// <summary>
        /// With the default of true, CreateAsset appends a sdgtf part even when no sdgtf geometry
        /// was added.
        /// </summary>
        public RhGeometryAssetBuilder(bool appendEmptySdgtf = true)
        {
            AppendEmptySdgtf = appendEmptySdgtf;
        }

        public void Dispose()
        {
            if (RhSdgtfGeometryAssetBuilderTypedFactory != null)
                if (RhSdgtfGeometryAssetBuilder != null)
                    RhSdgtfGeometryAssetBuilderTypedFactory.Release(RhSdgtfGeometryAssetBuilder);
        }

        #endregion

        #region Accessors

        public bool HasBoundingBox { get { return true; } }

        void CreateRhSdgtfGeometryAssetBuilder()
        {
            // Requires RhSdgtfGeometryAssetBuilderTypedFactory to be set. The builder is made once
            // and then reused.
            if (RhSdgtfGeometryAssetBuilder == null)
                RhSdgtfGeometryAssetBuilder = RhSdgtfGeometryAssetBuilderTypedFactory.Create(RhGltfGeometryAssetBuilder);
        }

        public IBoundingBox BoundingBox
        {
            get
            {
                CreateRhSdgtfGeometryAssetBuilder();
                // Both builders are cast to IBoundingBoxable, so each must implement it or the
                // cast throws.
                return ((IBoundingBoxable)RhGltfGeometryAssetBuilder).BoundingBox.Merge(((IBoundingBoxable)RhSdgtfGeometryAssetBuilder).BoundingBox);
            }
        }

        public bool AddGeometry(object geometry, string group, IMaterial material)
        {
            CreateRhSdgtfGeometryAssetBuilder();

            // The glTF builder is asked first, so geometry it supports goes there even if the
            // sdgtf builder also supports it. The sdgtf builder receives neither the group nor the
            // material.
            if (((IRhGeometryAssetBuilderBase)RhGltfGeometryAssetBuilder).IsSupportedGeometry(geometry))
                return ((IRhGeometryAssetBuilderBase)RhGltfGeometryAssetBuilder).AddGeometry(geometry, group, material);
            else if (RhSdgtfGeometryAssetBuilder.IsSupportedGeometry(geometry))
                return RhSdgtfGeometryAssetBuilder.AddGeometry(geometry);

            return false;
        }

        public IAssetTypedFactory AssetFactory { private get; set; }

        public IAssetUtilities AssetUtilities { private get; set; }

        public bool HasGeometry
        {
            get 
            {
                CreateRhSdgtfGeometryAssetBuilder();
                return ((IRhGeometryAssetBuilderBase)RhGltfGeometryAssetBuilder).HasGeometry || RhSdgtfGeometryAssetBuilder.HasGeometry; 
            }
        }

        /// <summary>
        /// Indicates whether or not an empty sdgtf file should be appended to the glb asset
        /// to allow viewing point clouds or curves in ElviDex viewer.
        /// </summary>
        public bool AppendEmptySdgtf { get; set; }

        public IAssetGeometry CreateAsset(bool glTFv1 = true)
        {
            CreateRhSdgtfGeometryAssetBuilder();

            var glbAsset = ((IRhGeometryAssetBuilderBase)RhGltfGeometryAssetBuilder).CreateAsset(glTFv1);

            // The glb is returned alone only when appending is off and no sdgtf geometry exists.
            if (!AppendEmptySdgtf && !RhSdgtfGeometryAssetBuilder.HasGeometry)
                return glbAsset;

            var sdgtfAsset = RhSdgtfGeometryAssetBuilder.CreateAsset();
            var glbStream = glbAsset.Stream;
            // Seeking the glb stream to its end and the sdgtf stream to its start makes CopyTo
            // append the whole sdgtf part after the glb bytes. For example, 1000 glb bytes and 200
            // sdgtf bytes give a 1200-byte stream with the sdgtf part at offset 1000. The glb
            // stream is left positioned at its end.
            glbStream.Seek(0, SeekOrigin.End);
            var sdgtfStream = sdgtfAsset.Stream;
            sdgtfStream.Seek(0, SeekOrigin.Begin);
            sdgtfStream.CopyTo(glbStream);

            // The new asset reuses the glb stream and the glb asset's content type and properties,
            // with the merged bounding box of both builders.
            var asset = AssetFactory.CreateAssetGeometry
            (
                stream: glbStream,
                boundingBox: BoundingBox,
                contentType: glbAsset.ContentType,
                properties: glbAsset.Properties
            );

            AssetFactory.Release(asset);

            return asset;
        }

        public bool IsSupportedGeometry(object geometry)
        {
            CreateRhSdgtfGeometryAssetBuilder();

            if (((IRhGeometryAssetBuilderBase)RhGltfGeometryAssetBuilder).IsSupportedGeometry(geometry))
                return true;
            else if (RhSdgtfGeometryAssetBuilder.IsSupportedGeometry(geometry))
                return true;

            return false;
        }

        public bool SetTransformationsForGroup(string group, HashSet<Transform> transforms)
        {
            CreateRhSdgtfGeometryAssetBuilder();
            // Transformations reach only the glTF builder, so sdgtf geometry is not transformed by
            // this call, though the sdgtf builder is still created first.
            return ((IRhGeometryAssetBuilderBase)RhGltfGeometryAssetBuilder).SetTransformationsForGroup(group, transforms);
        }

        #endregion
    }
}
