using ElviDex.Newtonsoft.Json;
using System;


namespace DalraDor.Models.AppBuilder
{
  /// <summary>
  /// Area chart widget.
  /// </summary>
  [JsonObject( MemberSerialization.OptIn )]
  public class AppBuilderWidgetAreaChart : AppBuilderWidget<AppBuilderWidgetAreaChart, AppBuilderWidgetPropsAreaChart>
  {
    #region Implementation of IAppBuilderObject
    /// <inheritdoc />
    public override string AppBuilderTypeName
    {
      get { return "AppBuilder area chart widget"; }
    }

    /// <inheritdoc />
    public override string AppBuilderTypeNickName
    {
      get { return "SdAppAreaChartWidget"; }
    }

    /// <inheritdoc />
    public override string AppBuilderTypeDescription
    {
      get { return "Area chart widget"; }
    }

    /// <summary>
    /// The type of the widget, which must be "areaChart".
    /// </summary>
    [JsonProperty( "type" )]
    public override string Type
    {
      get { return "areaChart"; }
      set { }
    }
    #endregion Implementation of IAppBuilderObject
  }
}
