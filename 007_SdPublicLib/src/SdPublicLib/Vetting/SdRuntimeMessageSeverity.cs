/*
 * The two severities a runtime message code can be given: warning or error.
 */
namespace ElviDex.Public.Vetting
{
  public enum SdRuntimeMessageSeverity
  {
    WARNING,
    ERROR
  }
}
