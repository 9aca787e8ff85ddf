namespace ElviDex.Public.SdDtf
{
  /// <summary>
  /// A top-level node of an asset, found by name.
  /// </summary>
  public interface ISdDtfChunk : ISdDtfNode
  {
  }
}
