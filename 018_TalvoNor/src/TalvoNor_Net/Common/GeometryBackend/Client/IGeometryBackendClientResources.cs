/*
 * Bundles eleven low-level geometry backend APIs behind one IDisposable. Whoever gets this object
 * from CreateLowLevelApi disposes of it when done.
 */
using ElviDex.SDK.GeometryBackend.Resources;
using ElviDex.SDK.GeometryBackend.Resources.Interfaces;
using System;

namespace ElviDex.SDK.GeometryBackend.Client
{
    /// <summary>
    /// The low-level geometry backend API, one object per resource (see <see cref="GeometryBackendClientResources"/>).
    /// </summary>
    public interface IGeometryBackendClientResources : IDisposable
    {
        IGeometryBackendAnalyticsApi Analytics { get; }

        IGeometryBackendAssetApi Asset { get; }

        IGeometryBackendExportApi Export { get; }

        IGeometryBackendOutputApi Output { get; }

        IGeometryBackendSessionApi Session { get; }

        IGeometryBackendFileApi File { get; }

        IGeometryBackendGltfApi Gltf { get; }

        IGeometryBackendModelApi Model { get; }

        IGeometryBackendModelStateApi ModelState { get; }

        IGeometryBackendSdtfApi Sdtf { get; }

        /// <summary>
        /// In an implementing class that declares this as a property, System.X resolves to the
        /// property, and global::System is needed to reach the namespace.
        /// </summary>
        IGeometryBackendSystemApi System { get; }
    }
}
