namespace ElviDex.Public.Pipeline
{
  /// <summary>
  ///   The pipeline between the ElviDex platform and a host application (Rhino, Grasshopper, ...):
  ///   gets data from the host and bakes data into it.
  /// </summary>
  public interface IPlatformPipeline
  {
    /// <summary>
    ///   Unique identifier for client
    /// </summary>
    string ClientId { get; }

    /// <summary>
    ///   Client name
    /// </summary>
    string ClientName { get; }

    /// <summary>
    ///   Platform pipeline component factory
    /// </summary>
    IPlatformPipelineComponentFactory ComponentFactory { get; }

    /// <summary>
    ///   Platform pipeline help url
    /// </summary>
    string HelpUrl { get; }

    /// <summary>
    ///   Bakes the provided collection of untyped data into the host application.
    /// </summary>
    IPlatformPipelineBakeResult Bake(IPlatformPipelineDataCollectionUntyped untypedCollection, IPlatformPipelineDataContext context);

    /// <summary>
    ///   Bakes the provided collection of typed data into the host application.
    /// </summary>
    IPlatformPipelineBakeResult Bake<T>(IPlatformPipelineDataCollectionGeneric<T> typedCollection, IPlatformPipelineDataContext context = null);

    /// <summary>
    ///   Gets the untyped data from the host application.
    /// </summary>
    IPlatformPipelineGetResultUntyped Get(IPlatformPipelineDataContext context);

    /// <summary>
    ///   Gets the typed data from the host application.
    /// </summary>
    IPlatformPipelineGetResultGeneric<T> Get<T>(IPlatformPipelineDataContext context);

    /// <summary>
    ///   Checks whether the data of the context can be converted to the host application format.
    /// </summary>
    bool IsTypeSupportedForBake(IPlatformPipelineDataContext context);

    /// <summary>
    ///   Checks whether the specified type can be converted to the host application format.
    /// </summary>
    bool IsTypeSupportedForBake<T>(IPlatformPipelineDataContext context = null);

    /// <summary>
    ///   Checks whether the data of the context can be got from the host application.
    /// </summary>
    bool IsTypeSupportedForGet(IPlatformPipelineDataContext context);

    /// <summary>
    ///   Checks whether the specified type can be got from the host application.
    /// </summary>
    bool IsTypeSupportedForGet<T>(IPlatformPipelineDataContext context = null);

    /// <summary>
    ///   Prints the provided message into the host's notification area.
    /// </summary>
    bool PrintMessage(string message);

    /// <summary>
    ///   Check whether the client application is available
    /// </summary>
    bool IsPipelineClientInstalled(out string message);

    /// <summary>
    ///   Check whether the client application is running
    /// </summary>
    bool IsPipelineClientRunning(out string message);

    /// <summary>
    ///   Check whether the client application is ready for Bake and Get
    /// </summary>
    bool IsPipelineClientReadyForGetAndBake(out string message);
  }
}
