using System.Threading.Tasks;
using ElviDex.Public.Logging;

namespace ElviDex.Public.Pool
{
    /// <summary>
    /// Downloads an sdTF asset to a file; each environment using the asset pool provides one.
    /// </summary>
    public interface IAssetDownloader
    {
        /// <returns>True if the asset was written to <paramref name="filepath"/>.</returns>
        Task<bool> DownloadAsync(string assetIdOrUrl, string modelId, string filepath, ILogMessage parent = default);
    }
}
