using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Converters;
using System;
  
namespace DalraDor.Models.AppBuilder
{
  /// <summary>
  /// Properties for a area chart.
  /// </summary>
  [JsonObject( MemberSerialization.OptIn )]
  public class AppBuilderWidgetPropsAreaChart : AppBuilderWidgetPropsSeriesChart<AppBuilderWidgetPropsAreaChart>
  {
    /// <summary>
    /// Area Chart style.
    /// </summary>
    [JsonProperty( "style" )]
    public AppBuilderAreaChartStyleEnum? Style { get; set; }

    /// <summary>
    /// Area Chart type.
    /// </summary>
    [JsonProperty( "type" )]
    public AppBuilderAreaChartTypeEnum? Type { get; set; }
  }

  /// <summary>
  /// Converts <see cref="AppBuilderAreaChartTypeEnum"/> types, defaulting to <see cref="AppBuilderAreaChartTypeEnum.Default"/>
  /// </summary>
  public class AppBuilderAreaChartTypeEnumConverter : StringEnumConverter
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public AppBuilderAreaChartTypeEnumConverter() : base()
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

  /// <summary>
  /// Converts <see cref="AppBuilderAreaChartStyleEnum"/> types, defaulting to <see cref="AppBuilderAreaChartStyleEnum.Monotone"/>.
  /// </summary>
  public class AppBuilderAreaChartStyleEnumConverter : StringEnumConverter
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public AppBuilderAreaChartStyleEnumConverter() : base()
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
        return AppBuilderAreaChartStyleEnum.Monotone;
      }
    }
  }


}
