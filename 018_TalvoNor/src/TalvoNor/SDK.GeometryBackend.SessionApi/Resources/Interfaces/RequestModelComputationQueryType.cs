/*
 * Type filter for model computation queries, covering computation, export and load.
 */
namespace ElviDex.SDK.GeometryBackend.Resources.Interfaces
{
  public enum RequestModelComputationQueryType
  {
    [System.Runtime.Serialization.EnumMember(Value = "computation")]
    Computation,
    [System.Runtime.Serialization.EnumMember(Value = "export")]
    Export,
    [System.Runtime.Serialization.EnumMember(Value = "load")]
    Load,
    /// <summary>
    /// Any serializes as the literal * rather than as a type name.
    /// </summary>
    [System.Runtime.Serialization.EnumMember(Value = "*")]
    Any,
  }
}
