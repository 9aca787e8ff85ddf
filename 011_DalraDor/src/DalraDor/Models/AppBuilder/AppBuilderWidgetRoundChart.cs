using ElviDex.Newtonsoft.Json;
using System;


namespace DalraDor.Models.AppBuilder
{
  /// <summary>
  /// Round chart widget.
  /// </summary>
  [JsonObject( MemberSerialization.OptIn )]
  public class AppBuilderWidgetRoundChart : AppBuilderWidget<AppBuilderWidgetRoundChart, AppBuilderWidgetPropsRoundChart>
  {
    #region Implementation of IAppBuilderObject
    /// <inheritdoc />
    public override string AppBuilderTypeName
    {
      get { return "AppBuilder round chart widget"; }
    }

    /// <inheritdoc />
    public override string AppBuilderTypeNickName
    {
      get { return "SdAppRoundChartWidget"; }
    }

    /// <inheritdoc />
    public override string AppBuilderTypeDescription
    {
      get { return "Round chart widget"; }
    }

    /// <summary>
    /// The type of the widget, which must be "roundChart".
    /// </summary>
    [JsonProperty( "type" )]
    public override string Type
    {
      get { return "roundChart"; }
      set { }
    }
    #endregion Implementation of IAppBuilderObject
  }
}
