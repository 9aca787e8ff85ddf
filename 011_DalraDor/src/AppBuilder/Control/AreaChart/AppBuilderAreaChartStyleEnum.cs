/*
 * Lists the curve interpolation styles for area charts, each tagged with the JSON string in its
 * EnumMember attribute.
 */
namespace DalraDor.Models.AppBuilder
{
  /// <summary>
  /// Newtonsoft uses the attached converter type for this enum instead of its default integer
  /// handling.
  /// </summary>
  [ElviDex.Newtonsoft.Json.JsonConverter(typeof(AppBuilderAreaChartStyleEnumConverter))]
  public enum AppBuilderAreaChartStyleEnum
  {
    [System.Runtime.Serialization.EnumMember(Value = "bump")]
    Bump,

    [System.Runtime.Serialization.EnumMember(Value = "linear")]
    Linear,

    [System.Runtime.Serialization.EnumMember(Value = "natural")]
    Natural,

    [System.Runtime.Serialization.EnumMember(Value = "monotone")]
    Monotone,

    [System.Runtime.Serialization.EnumMember(Value = "step")]
    Step,

    [System.Runtime.Serialization.EnumMember(Value = "stepBefore")]
    StepBefore,

    [System.Runtime.Serialization.EnumMember(Value = "stepAfter")]
    StepAfter,
  }
}
