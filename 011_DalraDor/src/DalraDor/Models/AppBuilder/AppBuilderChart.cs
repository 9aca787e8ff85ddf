using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;

namespace DalraDor.Models.AppBuilder
{
  /// <summary>
  /// Converts <see cref="AppBuilderContainerTypeEnum"/> types, defaulting to <see cref="AppBuilderContainerTypeEnum.Unknown"/>
  /// </summary>
  public class AppBuilderContainerTypeEnumConverter : StringEnumConverter
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public AppBuilderContainerTypeEnumConverter() : base()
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
        return AppBuilderContainerTypeEnum.Unknown;
      }
    }
  }

  /// <summary>
  /// Converts <see cref="AppBuilderChartGridTypeEnum"/> types, defaulting to <see cref="AppBuilderChartGridTypeEnum.X"/>
  /// </summary>
  public class AppBuilderChartGridTypeEnumConverter : StringEnumConverter
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public AppBuilderChartGridTypeEnumConverter() : base()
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
        return AppBuilderChartGridTypeEnum.X;
      }
    }
  }

  /// <summary>
  /// Plot settings for a chart.
  /// </summary>
  [JsonObject( MemberSerialization.OptIn )]
  public class AppBuilderChartPlotSettings : AppBuilderObject<AppBuilderChartPlotSettings>
  {
    #region Implementation of IAppBuilderObject
    /// <inheritdoc />
    public override string AppBuilderTypeName
    {
      get { return "AppBuilder plot settings"; }
    }

    /// <inheritdoc />
    public override string AppBuilderTypeNickName
    {
      get { return "SdAppChartPlotSettings"; }
    }

    /// <inheritdoc />
    public override string AppBuilderTypeDescription
    {
      get { return "Chart plot settings"; }
    }
    #endregion Implementation of IAppBuilderObject

    /// <summary>
    /// Indicates whether the value axis should be shown or not.
    /// </summary>
    [JsonProperty( "xaxis" )]
    public bool? XAxis { get; set; }

    /// <summary>
    /// The label for the value axis.
    /// </summary>
    [JsonProperty( "xlabel" )]
    public string XLabel { get; set; }

    /// <summary>
    /// Indicates whether the category axis should be shown or not.
    /// </summary>
    [JsonProperty( "yaxis" )]
    public bool? YAxis { get; set; }

    /// <summary>
    /// The label for the category axis.
    /// </summary>
    [JsonProperty( "ylabel" )]
    public string YLabel { get; set; }

    /// <summary>
    /// The grid type of the chart.
    /// </summary>
    [JsonProperty( "grid" )]
    public AppBuilderChartGridTypeEnum? Grid { get; set; }

    /// <summary>
    /// Indicates whether dots should be shown at each data point.
    /// </summary>
    [JsonProperty( "dots" )]
    public bool? Dots { get; set; }

    /// <summary>
    /// Indicates whether a legend should be shown, if applicable.
    /// </summary>
    [JsonProperty( "legend" )]
    public bool? Legend { get; set; }

  }

  /// <summary>
  /// A data set for a chart.
  /// </summary>
  [JsonObject( MemberSerialization.OptIn )]
  public class AppBuilderChartDataSet : AppBuilderObject<AppBuilderChartDataSet>
  {
    #region Implementation of IAppBuilderObject
    /// <inheritdoc />
    public override string AppBuilderTypeName
    {
      get { return "AppBuilder chart data set"; }
    }

    /// <inheritdoc />
    public override string AppBuilderTypeNickName
    {
      get { return "SdAppChartDataSet"; }
    }

    /// <inheritdoc />
    public override string AppBuilderTypeDescription
    {
      get { return "Chart data set"; }
    }
    #endregion Implementation of IAppBuilderObject

    /// <summary>
    /// The keys in this data set.
    /// Is either an array of possible values of a parameter/export, or a 2 element array, containing min and max values: [min, max].
    /// </summary>
    [JsonProperty( "keys", Required = Required.Always )]
    public List<string> Keys { get; set; }

    /// <summary>
    /// The series contained in this data set.
    /// </summary>
    [JsonProperty( "series", Required = Required.Always )]
    public List<AppBuilderChartDataSeries> Series { get; set; }
  }

}
