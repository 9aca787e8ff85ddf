using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Converters;
using System;
  
namespace DalraDor.Models.AppBuilder
{
  /// <summary>
  /// Properties for a bar chart.
  /// </summary>
  [JsonObject( MemberSerialization.OptIn )]
  public class AppBuilderWidgetPropsBarChart : AppBuilderWidgetPropsSeriesChart<AppBuilderWidgetPropsBarChart>
  {
    /// <summary>
    /// Bar chart type.
    /// </summary>
    [JsonProperty( "type" )]
    public AppBuilderBarChartTypeEnum? Type { get; set; }
  }

  /// <summary>
  /// Converts <see cref="AppBuilderBarChartTypeEnum"/> types, defaulting to <see cref="AppBuilderAreaChartTypeEnum.Default"/>
  /// </summary>
  public class AppBuilderBarChartTypeEnumConverter : StringEnumConverter
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public AppBuilderBarChartTypeEnumConverter() : base()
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
        return AppBuilderAreaChartTypeEnum.Default;
      }
    }
  }

}
