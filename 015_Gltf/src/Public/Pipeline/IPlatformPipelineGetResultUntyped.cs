namespace ElviDex.Public.Pipeline
{
  /// <summary>
  ///   Result of a get operation: its outcome and the data got.
  /// </summary>
  public interface IPlatformPipelineGetResultUntyped
  {
    PlatformPipelineGetResultEnum Result { get; }
    IPlatformPipelineDataCollectionUntyped UntypedDataCollection { get; }

    /// <summary>
    ///   The typed result, if every object got is a <typeparamref name="T"/>.
    /// </summary>
    bool TryCastTo<T>(out IPlatformPipelineGetResultGeneric<T> result);
  }
}
