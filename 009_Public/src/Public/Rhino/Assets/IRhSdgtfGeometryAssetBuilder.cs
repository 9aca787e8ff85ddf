/*
 * Contract for a builder that collects supported geometry by group name and reports HasGeometry;
 * PreferMeshingOfSurfaces is a read-write flag on how surfaces are handled.
 */
using ElviDex.Public.Assets;
using ElviDex.Public.Geometry;

namespace ElviDex.Public.Rhino.Assets
{
    public interface IRhSdgtfGeometryAssetBuilder : IBoundingBoxable
    {
        /// <summary>
        /// Creates a final sdgtf asset
        /// </summary>
        IAssetGeometry CreateAsset();

        bool IsSupportedGeometry(object geometry);
        bool AddGeometry(object geometry, string group);
        bool HasGeometry { get; }
        bool PreferMeshingOfSurfaces { set; get; }
    }
}
