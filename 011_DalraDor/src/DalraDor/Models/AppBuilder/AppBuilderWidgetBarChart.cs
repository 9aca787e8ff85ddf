using ElviDex.Newtonsoft.Json;
using System;


namespace DalraDor.Models.AppBuilder
{
  /// <summary>
  /// Bar chart widget.
  /// </summary>
  [JsonObject( MemberSerialization.OptIn )]
  public class AppBuilderWidgetBarChart : AppBuilderWidget<AppBuilderWidgetBarChart, AppBuilderWidgetPropsBarChart>
  {
    #region Implementation of IAppBuilderObject
    /// <inheritdoc />
    public override string AppBuilderTypeName
    {
      get { return "AppBuilder bar chart widget"; }
    }

    /// <inheritdoc />
    public override string AppBuilderTypeNickName
    {
      get { return "SdAppBarChartWidget"; }
    }

    /// <inheritdoc />
    public override string AppBuilderTypeDescription
    {
      get { return "Bar chart widget"; }
    }

    /// <summary>
    /// The type of the widget, which must be "barChart".
    /// </summary>
    [JsonProperty( "type" )]
    public override string Type
    {
      get { return "barChart"; }
      set { }
    }
    #endregion Implementation of IAppBuilderObject
  }
}
