/*
 * Single embeddable field option, serialized as the string models.
 */
using System.Runtime.Serialization;

namespace ElviDex.SDK.PlatformBackend
{
  public enum DomainGetEmbeddableFields
  {
    [EnumMember(Value = "models")]
    Models
  }
}
