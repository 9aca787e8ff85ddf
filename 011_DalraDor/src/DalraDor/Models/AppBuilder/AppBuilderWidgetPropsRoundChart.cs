using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Converters;
using System;
  
namespace DalraDor.Models.AppBuilder
{
  /// <summary>
  /// Properties for a round chart.
  /// </summary>
  [JsonObject( MemberSerialization.OptIn )]
  public class AppBuilderWidgetPropsRoundChart : AppBuilderWidgetPropsSeriesChart<AppBuilderWidgetPropsRoundChart>
  {
    /// <summary>
    /// Round chart style.
    /// </summary>
    [JsonProperty( "style" )]
    public AppBuilderRoundChartStyleTypeEnum? Style { get; set; }
  }

  /// <summary>
  /// Style of a round chart.
  /// </summary>
  [JsonConverter( typeof( StringEnumConverter ) )]
  public enum AppBuilderRoundChartStyleTypeEnum
  {
    /// <summary>
    /// Donut chart
    /// </summary>
    [JsonProperty( "donut" )]
    Donut,
    /// <summary>
    /// Pie chart
    /// </summary>
    [JsonProperty( "pie" )]
    Pie
  }
  /// <summary>
  /// Converts <see cref="AppBuilderRoundChartStyleTypeEnum"/> types, defaulting to <see cref="AppBuilderRoundChartStyleTypeEnum.Donut"/>
  /// </summary>
  public class AppBuilderRoundChartStyleTypeEnumConverter : StringEnumConverter
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public AppBuilderRoundChartStyleTypeEnumConverter() : base()
    {
      AllowIntegerValues = false;
    }

    /// <inheritdoc/>
    public override object ReadJson( JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer )
    {
      try
      {
        return base.ReadJson( reader, objectType, existingValue, serializer );
      }
      catch
      {
        return AppBuilderRoundChartStyleTypeEnum.Donut;
      }
    }
  }
}
