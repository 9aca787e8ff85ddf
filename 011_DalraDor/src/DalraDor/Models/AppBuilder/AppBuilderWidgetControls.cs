using ElviDex.Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace DalraDor.Models.AppBuilder
{
  /// <summary>
  /// Properties for a controls widget.
  /// </summary>
  [JsonObject( MemberSerialization.OptIn )]
  public class AppBuilderWidgetPropsControls
  {
    /// <summary>
    /// A list of controls this widget contains.
    /// </summary>
    [JsonProperty( "controls", Required = Required.Always )]
    public List<IAppBuilderControl> Controls { get; set; }
  }

  /// <summary>
  /// Compact widget not bound by a container. Contains any number of controls.
  /// </summary>
  [JsonObject( MemberSerialization.OptIn )]
  public class AppBuilderWidgetControls : AppBuilderWidget<AppBuilderWidgetControls, AppBuilderWidgetPropsControls>
  {
    #region Implementation of IAppBuilderObject
    /// <inheritdoc />
    public override string AppBuilderTypeName
    {
      get { return "AppBuilder controls widget"; }
    }

    /// <inheritdoc />
    public override string AppBuilderTypeNickName
    {
      get { return "SdAppWidgetControls"; }
    }

    /// <inheritdoc />
    public override string AppBuilderTypeDescription
    {
      get { return "Widget displaying controls"; }
    }

    /// <summary>
    /// The type of the widget.
    /// <para>Fixed to value 'controls'.</para>
    /// </summary>
    [JsonProperty( "type" )]
    public override string Type
    {
      get { return "controls"; }
      set { }
    }
    #endregion Implementation of IAppBuilderObject
  }
}
