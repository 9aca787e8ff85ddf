using System.Threading.Tasks;
using ElviDex.Public.Logging;

namespace ElviDex.Public.Pool
{
    /// <summary>
    /// A local pool of downloaded sdTF assets: each asset is downloaded once and then served from its file.
    /// </summary>
    public interface IStoredAssetPoolPublic
    {
        string PoolDirectory { get; }
        string PoolDirectoryDrive { get; }
        long PoolSize { get; }
        long AvailableFreeSpace { get; }

        bool InitPoolDirectory(string poolDirectoryPath);
        Task<bool> AddToPool(string assetIdOrUrl, string modelId, IAssetDownloader assetDownloaderPriority = default, ILogMessage parent = default);
        bool IsSdtfAssetStored(string assetIdOrUrl, out string filepath_out, ILogMessage parent = default);

        /// <returns>The path of the asset's file in the pool, or null if it could not be added.</returns>
        Task<string> GetOrAddSdtfAsset(string assetIdOrUrl, string modelId, IAssetDownloader assetDownloader = default, ILogMessage parent = default);

        /// <summary>
        /// Deletes the least recently used assets until <paramref name="targetFreedBytes"/> are freed.
        /// </summary>
        long Cleanup(long targetFreedBytes, ILogMessage parent = default);
        void GetPoolSizeAndCount(out long size, out long count);
    }
}
