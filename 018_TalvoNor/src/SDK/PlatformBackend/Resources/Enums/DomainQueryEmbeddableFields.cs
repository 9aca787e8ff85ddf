using System.Runtime.Serialization;

namespace ElviDex.SDK.PlatformBackend
{
  public enum DomainQueryEmbeddableFields
  {
    /// <summary>
    /// Count for models
    /// </summary>
    [EnumMember(Value = "models_count")]
    ModelsCount
  }
}
