namespace ElviDex.Public.Pipeline
{
  /// <summary>
  ///   Result of a bake operation.
  /// </summary>
  public interface IPlatformPipelineBakeResult
  {
    /// <summary>
    ///   Number of items baked.
    /// </summary>
    int NumItems { get; }

    string Message { get; }
  }
}
