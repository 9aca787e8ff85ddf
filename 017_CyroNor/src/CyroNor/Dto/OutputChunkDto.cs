using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.Public.SdDtf.Util;

namespace CyroNor.Dto;

/// <summary>
/// This class encapsulates a chunk of output. It contains data that is received from
/// the platform backend(chunk defintiion), but also data that is shared from the geometry
/// backend. The Chunkwrapper is used to access the chunk data and is imposing a public interface
/// of chunk functionality.
/// </summary>
public class OutputChunkDto
{
  public GeometryBackendOutputChunkDto? ChunkDto { get; set; }
  public IChunkWrapper? ChunkWrapper { get; set; }
}
