/*
 * Reads round chart style values from JSON strings, mapping any value the base enum converter
 * rejects to Donut instead of failing the whole read.
 */
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Converters;
using System;
  
namespace DalraDor.Models.AppBuilder
{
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
      // Numeric JSON values are rejected here, so they reach the catch below and become Donut.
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
