using ElviDex.Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace DalraDor.Models.AppBuilder
{
  /// <summary>
  /// Properties for a actions widget.
  /// </summary>
  [JsonObject( MemberSerialization.OptIn )]
  public class AppBuilderWidgetPropsActions
  {
    /// <summary>
    /// A list of actions this widget contains.
    /// </summary>
    [JsonProperty( "actions", Required = Required.Always )]
    public List<IAppBuilderAction> Actions { get; set; }
  }

  /// <summary>
  /// Compact widget not bound by a container. Contains any number of actions.
  /// </summary>
  [JsonObject( MemberSerialization.OptIn )]
  public class AppBuilderWidgetActions : AppBuilderWidget<AppBuilderWidgetActions, AppBuilderWidgetPropsActions>
  {
    #region Implementation of IAppBuilderObject
    /// <inheritdoc />
    public override string AppBuilderTypeName
    {
      get { return "AppBuilder actions widget"; }
    }

    /// <inheritdoc />
    public override string AppBuilderTypeNickName
    {
      get { return "SdAppWidgetActions"; }
    }

    /// <inheritdoc />
    public override string AppBuilderTypeDescription
    {
      get { return "Widget displaying actions"; }
    }

    /// <summary>
    /// The type of the widget.
    /// <para>Fixed to value 'actions'.</para>
    /// </summary>
    [JsonProperty( "type" )]
    public override string Type
    {
      get { return "actions"; }
      set { }
    }
    #endregion Implementation of IAppBuilderObject
  }
}
