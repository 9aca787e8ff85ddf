using ElviDex.Newtonsoft.Json;
using System.Collections.Generic;


namespace DalraDor.Models.AppBuilder
{
  /// <summary>
  /// An item of an accordion widget.
  /// </summary>
  [JsonObject( MemberSerialization.OptIn )]
  public class AppBuilderWidgetPropsAccordionUiItem : AppBuilderObject<AppBuilderWidgetPropsAccordionUiItem>
  {
    #region Implementation of IAppBuilderObject
    /// <inheritdoc />
    public override string AppBuilderTypeName
    {
      get { return "AppBuilder accordion widget item"; }
    }

    /// <inheritdoc />
    public override string AppBuilderTypeNickName
    {
      get { return "W"; }
    }

    /// <inheritdoc />
    public override string AppBuilderTypeDescription
    {
      get { return "A single accordion widget that can be used alone or as one item of a multiple accordion widget."; }
    }
    #endregion Implementation of IAppBuilderObject

    /// <summary>
    /// The name of this item.
    /// </summary>
    [JsonProperty( "value" )]
    public string Value { get; set; }

    /// <summary>
    /// The name of this accordion.
    /// </summary>
    [JsonProperty( "name", Required = Required.Always )]
    public string Name { get; set; }

    /// <summary>
    /// The icon of this accordion.
    /// </summary>
    [JsonProperty( "icon", Required = Required.Default )]
    public string Icon { get; set; }

    /// <summary>
    /// The tooltip of this accordion.
    /// </summary>
    [JsonProperty( "tooltip", Required = Required.Default )]
    public string Tooltip { get; set; }

    /// <summary>
    /// List of widgets this accordion contains.
    /// </summary>
    [JsonProperty( "widgets", Required = Required.Always )]
    public List<AppBuilderWidgetGeneric> Widgets { get; set; }
  }

  /// <summary>
  /// Properties for an accordion widget.
  /// </summary>
  [JsonObject( MemberSerialization.OptIn )]
  public class AppBuilderWidgetPropsAccordionUi
  {
    /// <summary>
    /// The items of the accordion.
    /// </summary>
    [JsonProperty( "items", Required = Required.Always )]
    public List<AppBuilderWidgetPropsAccordionUiItem> Items { get; set; }

    /// <summary>
    /// Indicates if the accordion supports multiple open items.
    /// </summary>
    [JsonProperty( "multiple", Required = Required.Default )]
    public bool? Multiple { get; set; }

    /// <summary>
    /// List of default values of open accordion items.
    /// </summary>
    [JsonProperty( "defaultValue", Required = Required.Default )]
    public List<string> DefaultValue { get; set; }

    /// <summary>
    /// List of currently open accordion items.
    /// </summary>
    [JsonProperty( "value", Required = Required.Default )]
    public List<string> Value { get; set; }
  }
}
