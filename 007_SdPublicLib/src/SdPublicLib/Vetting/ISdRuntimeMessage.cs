namespace ElviDex.Public.Vetting
{
  /// <summary>
  /// An error or warning found when vetting a definition.
  /// </summary>
  public interface ISdRuntimeMessage
  {
    SdRuntimeMessageCodes RuntimeMessageCode { get; }
    string Message { get; }
    SdRuntimeMessageSeverity Severity { get; }
    SdRuntimeMessageOrigin Origin { get; }
  }
}
