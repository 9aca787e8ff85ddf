using ElviDex.Common.Threading;
using ElviDex.Public.Logging;
using ElviDex.Public.Pool;
using ElviDex.SDK.GeometryBackend;
using System;
using System.IO;
using System.Threading.Tasks;

namespace CyroNor.Service;

/// <summary>
/// Downloads an sdTF asset for the asset pool through the geometry backend client, in the session of the model's
/// context: an asset id from the session's sdTF assets, a url as an asset of the model. Made per asset, it is no
/// service of the container (internal).
/// </summary>
internal class SdGhAssetDownloader : IAssetDownloader
{
    private readonly IGeometryBackendClient client;
    private readonly IGeometryBackendContext context;
    private readonly string assetId;

    public SdGhAssetDownloader(IGeometryBackendClient client, IGeometryBackendContext context, IAsyncHelper asyncHelper, string assetId)
    {
        this.client = client;
        this.context = context;
        this.assetId = assetId;
    }

    public async Task<bool> DownloadAsync(string assetIdOrUrl, string modelId, string filepath, ILogMessage parent = default)
    {
        var id = assetIdOrUrl ?? assetId;
        using (var stream = Uri.IsWellFormedUriString(id, UriKind.Absolute) ? await client.GetAsset(context, id) : await client.DownloadSdtf(context, id))
        using (var file = File.Create(filepath))
        {
            await stream.CopyToAsync(file);
        }
        return true;
    }
}
