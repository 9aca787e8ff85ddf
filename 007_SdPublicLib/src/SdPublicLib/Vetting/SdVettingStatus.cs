/*
 * The three statuses a vetting report can carry: success, warning or error.
 */
namespace ElviDex.Public.Vetting
{
  public enum SdVettingStatus
  {
    SUCCESS,
    WARNING,
    ERROR
  }
}
