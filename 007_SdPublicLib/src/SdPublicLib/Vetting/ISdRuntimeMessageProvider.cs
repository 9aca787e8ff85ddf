namespace ElviDex.Public.Vetting
{
  /// <summary>
  /// Provides the text, severity and origin of a runtime message code.
  /// </summary>
  public interface ISdRuntimeMessageProvider
  {
    string GetRuntimeMessage(SdRuntimeMessageCodes code, string componentName, string firstValue = "", string secondValue = "");
    string CodeToString(SdRuntimeMessageCodes code);
    SdRuntimeMessageSeverity DetermineSeverity(SdRuntimeMessageCodes code);
    SdRuntimeMessageOrigin DetermineOrigin(SdRuntimeMessageCodes code);
  }
}
