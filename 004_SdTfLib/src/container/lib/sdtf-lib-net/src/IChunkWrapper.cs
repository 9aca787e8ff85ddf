/*
 * Wraps an sdTF chunk with its id and name, matches either, and reads its first value or its
 * values as hyper objects.
 */
using System.Collections.Generic;
using ElviDex.Common.Attributes;

namespace ElviDex.Public.SdDtf.Util
{
  public interface IChunkWrapper
  {
    ISdDtfChunk Chunk { get; }
    string Id { get; }
    string Name { get; }
    bool MatchesIdOrName(string id, string name);
    bool TryGetFirstValue<T>(out T value);
    bool TryGetValues<T>(out IEnumerable<IHyperObject> hyperObjs);
  }
}
