/*
 * Sort direction for model computation queries, serialized as asc or desc.
 */
namespace ElviDex.SDK.GeometryBackend.Resources.Interfaces
{
  public enum RequestModelComputationQueryOrder
  {
    [System.Runtime.Serialization.EnumMember(Value = "asc")]
    Asc,
    [System.Runtime.Serialization.EnumMember(Value = "desc")]
    Desc,
  }
}
