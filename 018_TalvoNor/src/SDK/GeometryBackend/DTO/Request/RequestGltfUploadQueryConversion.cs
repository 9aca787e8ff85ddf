/*
 * Conversion options for a glTF upload query, each serialized as its lowercase EnumMember string.
 */
using System.Runtime.Serialization;

namespace ElviDex.SDK.GeometryBackend.Resources.Interfaces
{
  public enum RequestGltfUploadQueryConversion
  {
    [EnumMember(Value = "none")]
    NONE,

    [EnumMember(Value = "scene")]
    SCENE,

    [EnumMember(Value = "usdz")]
    USDZ

  }
}
