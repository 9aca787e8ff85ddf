namespace ElviDex.Public.Pipeline
{
  /// <summary>
  ///   Result of a get operation for data of type <typeparamref name="T"/>.
  /// </summary>
  public interface IPlatformPipelineGetResultGeneric<T>
  {
    PlatformPipelineGetResultEnum Result { get; }
    IPlatformPipelineDataCollectionGeneric<T> DataCollection { get; }
  }
}
