using ElviDex.Newtonsoft.Json;
using System.Collections.Generic;

namespace DalraDor.Models.AppBuilder
{
  /// <summary>
  /// Properties for a stack widget.
  /// </summary>
  [JsonObject( MemberSerialization.OptIn )]
  public class AppBuilderWidgetPropsStackUi
  {
    /// <summary>
    /// The name of the stack.
    /// </summary>
    [JsonProperty( "name", Required = Required.Always )]
    public string Name { get; set; }

    /// <summary>
    /// The icon of this stack.
    /// </summary>
    [JsonProperty( "icon", Required = Required.Default )]
    public string Icon { get; set; }

    /// <summary>
    /// The tooltip of this stack.
    /// </summary>
    [JsonProperty( "tooltip", Required = Required.Default )]
    public string Tooltip { get; set; }

    /// <summary>
    /// List of widgets this stack contains.
    /// </summary>
    [JsonProperty( "widgets", Required = Required.Always )]
    public List<AppBuilderWidgetGeneric> Widgets { get; set; }
  }

  /// <summary>
  /// Stack widget.
  /// </summary>
  [JsonObject( MemberSerialization.OptIn )]
  public class AppBuilderWidgetStackUi : AppBuilderWidget<AppBuilderWidgetStackUi, AppBuilderWidgetPropsStackUi>
  {
    #region Implementation of IAppBuilderObject
    /// <inheritdoc />
    public override string AppBuilderTypeName
    {
      get { return "AppBuilder Stack Widget"; }
    }

    /// <inheritdoc />
    public override string AppBuilderTypeNickName
    {
      get { return "W"; }
    }

    /// <inheritdoc />
    public override string AppBuilderTypeDescription
    {
      get { return "Widget displaying a stack"; }
    }

    /// <summary>
    /// The type of the widget.
    /// <para>Fixed to value 'stackUi'.</para>
    /// </summary>
    [JsonProperty( "type" )]
    public override string Type
    {
      get { return "stackUi"; }
      set { }
    }
    #endregion Implementation of IAppBuilderObject
  }
}
