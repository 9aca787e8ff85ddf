namespace ElviDex.Public.Vetting
{
  /// <summary>
  /// Creates runtime messages (<see cref="SdRuntimeMessage"/>) with the text the message provider gives their code.
  /// </summary>
  public interface ISdRuntimeMessageTypedFactory
  {
    ISdRuntimeMessage CreateSdRuntimeMessage(SdRuntimeMessageCodes code, string componentName, string valOne = "", string valTwo = "");
  }
}
