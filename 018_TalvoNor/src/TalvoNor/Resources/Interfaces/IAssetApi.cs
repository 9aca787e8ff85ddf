using ElviDex.SDK.GeometryBackend.DTO;
using System.Threading.Tasks;

namespace ElviDex.SDK.GeometryBackend.Resources.Interfaces
{
    public interface IGeometryBackendAssetApi
    {
        /// <summary>
        /// Loads the asset from the given URL. Use this function to fetch 3d model files from the Geometry Backend, which require authentication.
        /// </summary>
        /// <param name="url">Url to be fetched</param>
        Task<System.IO.Stream> GetAsset(string url);
    }
}
