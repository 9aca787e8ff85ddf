/*
 * Status filter for model computation queries; each value serializes as its lowercase EnumMember
 * string.
 */
namespace ElviDex.SDK.GeometryBackend.Resources.Interfaces
{
  public enum RequestModelComputationQueryStatus
  {
    [System.Runtime.Serialization.EnumMember(Value = "success")]
    Success,
    [System.Runtime.Serialization.EnumMember(Value = "timeout")]
    Timeout,
    [System.Runtime.Serialization.EnumMember(Value = "other")]
    Other,
    /// <summary>
    /// Any serializes as the literal * rather than as a status name.
    /// </summary>
    [System.Runtime.Serialization.EnumMember(Value = "*")]
    Any,
  }
}
