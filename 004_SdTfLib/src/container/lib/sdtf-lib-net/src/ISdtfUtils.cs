/*
 * Helpers around sdTF: the common type hint of items, a path's string form used for node names,
 * hyper objects from data items, and chunk wrappers made from chunks, assets or streams.
 */
using System.Collections.Generic;
using System.IO;
using ElviDex.Common.Attributes;

namespace ElviDex.Public.SdDtf.Util
{
  public interface ISdtfUtils
  {
    bool TryGetCommonTypeHint(IEnumerable<IHasTypeHint> dataItems, out ISdDtfTypeHint commonTypeHint);
    string StringifyIntArray(int[] path);
    IHyperObject CreateHyperObject(ISdDtfDataItem dataItem);
    IChunkWrapper CreateChunkWrapper(ISdDtfChunk chunk);
    IEnumerable<IChunkWrapper> CreateChunkWrappers(IEnumerable<ISdDtfAsset> assets);
    IEnumerable<IChunkWrapper> CreateChunkWrappers(params ISdDtfAsset[] assets);
    IEnumerable<IChunkWrapper> CreateChunkWrappers(IEnumerable<Stream> assetStreams);
    IEnumerable<IChunkWrapper> CreateChunkWrappers(params Stream[] assetStreams);
  }
}
