namespace ElviDex.Public.Pipeline
{
  /// <summary>
  ///   Outcome of a get operation.
  /// </summary>
  public enum PlatformPipelineGetResultEnum
  {
    SUCCESS,
    CANCEL,
    NOTHING,
    FAILURE
  }
}
