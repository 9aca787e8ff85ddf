/*
 * Lists the area chart series layouts (default, stacked, percent and split) with their JSON names;
 * conversion goes through the attached converter.
 */
namespace DalraDor.Models.AppBuilder
{
  [ElviDex.Newtonsoft.Json.JsonConverter(typeof(AppBuilderAreaChartTypeEnumConverter))]
  public enum AppBuilderAreaChartTypeEnum
  {
    [System.Runtime.Serialization.EnumMember(Value = "default")]
    Default,

    [System.Runtime.Serialization.EnumMember(Value = "stacked")]
    Stacked,

    [System.Runtime.Serialization.EnumMember(Value = "percent")]
    Percent,

    [System.Runtime.Serialization.EnumMember(Value = "split")]
    Split,
  }
}
