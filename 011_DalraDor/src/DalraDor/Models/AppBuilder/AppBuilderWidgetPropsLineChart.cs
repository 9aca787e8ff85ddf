using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Converters;
using System;
  
namespace DalraDor.Models.AppBuilder
{
  /// <summary>
  /// Properties for a line chart.
  /// </summary>
  [JsonObject( MemberSerialization.OptIn )]
  public class AppBuilderWidgetPropsLineChart : AppBuilderWidgetPropsSeriesChart<AppBuilderWidgetPropsLineChart>
  {
    /// <summary>
    /// Line Chart style.
    /// </summary>
    [JsonProperty( "style" )]
    public AppBuilderLineChartStyleEnum? Style { get; set; }
  }

  /// <summary>
  /// Converts <see cref="AppBuilderLineChartStyleEnum"/> types, defaulting to <see cref="AppBuilderLineChartStyleEnum.Monotone"/>.
  /// </summary>
  public class AppBuilderLineChartStyleEnumConverter : StringEnumConverter
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public AppBuilderLineChartStyleEnumConverter() : base()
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
        return AppBuilderLineChartStyleEnum.Monotone;
      }
    }
  }

}
