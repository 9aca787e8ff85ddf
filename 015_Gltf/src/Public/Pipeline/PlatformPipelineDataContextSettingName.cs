namespace ElviDex.Public.Pipeline
{
  /// <summary>
  ///   Names of the settings of a <see cref="IPlatformPipelineDataContext"/>.
  /// </summary>
  public enum PlatformPipelineDataContextSettingName
  {
    /// <summary>
    ///   How objects are selected in the host.
    /// </summary>
    SELECT_MODE
  }
}
