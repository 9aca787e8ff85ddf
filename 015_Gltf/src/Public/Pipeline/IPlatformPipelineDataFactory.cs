namespace ElviDex.Public.Pipeline
{
  /// <summary>
  ///   Defines methods for platform-specific data management.
  /// </summary>
  public interface IPlatformPipelineDataFactory
  {
    /// <summary>
    ///   Creates a new data collection that manages platform-specific data obejcts. 
    ///   Platform-specific data is data that needs to be transmitted from one point of the
    ///   calculated system to another point, e.g. from the client to the server. Usually,
    ///   this capability is required when not all required data is available at a given
    ///   point of the calculation. In a full-stack application, e.g. a web app, not all
    ///   data is available on the client-side application.
    /// </summary>
    /// <typeparam name="T">Data type to be managed by the collection.</typeparam>
    /// <returns>
    ///   A new collection managing platform-specific data objects of type <typeparamref name="T"/>.
    /// </returns>
    IPlatformPipelineDataCollectionGeneric<T> CreatePlatformPipelineDataCollectionGeneric<T>();

    /// <summary>
    ///   Creates a new, untyped data collection that manages platform-specific data obejcts. 
    ///   Platform-specific data is data that needs to be transmitted from one point of the
    ///   calculated system to another point, e.g. from the client to the server. Usually,
    ///   this capability is required when not all required data is available at a given
    ///   point of the calculation. In a full-stack application, e.g. a web app, not all
    ///   data is available on the client-side application.
    /// </summary>
    /// <returns>
    ///   A new data collection managing platform-specific data objects.
    ///   Type safety is not guaranteed.
    /// </returns>
    IPlatformPipelineDataCollectionUntyped CreatePlatformPipelineDataCollectionUntyped();
  }
}
