using ElviDex.Newtonsoft.Json;
using System;


namespace DalraDor.Models.AppBuilder
{
  /// <summary>
  /// Line chart widget.
  /// </summary>
  [JsonObject( MemberSerialization.OptIn )]
  public class AppBuilderWidgetLineChart : AppBuilderWidget<AppBuilderWidgetLineChart, AppBuilderWidgetPropsLineChart>
  {
    #region Implementation of IAppBuilderObject
    /// <inheritdoc />
    public override string AppBuilderTypeName
    {
      get { return "AppBuilder line chart widget"; }
    }

    /// <inheritdoc />
    public override string AppBuilderTypeNickName
    {
      get { return "SdAppLineChartWidget"; }
    }

    /// <inheritdoc />
    public override string AppBuilderTypeDescription
    {
      get { return "Line chart widget"; }
    }

    /// <summary>
    /// The type of the widget, which must be "lineChart".
    /// </summary>
    [JsonProperty( "type" )]
    public override string Type
    {
      get { return "lineChart"; }
      set { }
    }
    #endregion Implementation of IAppBuilderObject
  }
}
