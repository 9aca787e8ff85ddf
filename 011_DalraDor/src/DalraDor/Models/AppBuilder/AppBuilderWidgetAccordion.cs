/*
 * Defines the accordion widget model, which pairs the generic widget base with accordion-specific
 * properties and fixed identification strings; its JSON "type" value is constant.
 */
using ElviDex.Newtonsoft.Json;
using System;


namespace DalraDor.Models.AppBuilder
{
  /// <summary>
  /// Accordion widget.
  /// </summary>
  [JsonObject( MemberSerialization.OptIn )]
  public class AppBuilderWidgetAccordionUi : AppBuilderWidget<AppBuilderWidgetAccordionUi, AppBuilderWidgetPropsAccordionUi>
  {
    #region Implementation of IAppBuilderObject
    /// <inheritdoc />
    public override string AppBuilderTypeName
    {
      get { return "AppBuilder accordion widget"; }
    }

    /// <inheritdoc />
    public override string AppBuilderTypeNickName
    {
      get { return "SdAppWidgetAccordion"; }
    }

    /// <inheritdoc />
    public override string AppBuilderTypeDescription
    {
      get { return "Widget displaying an accordion"; }
    }

    /// <summary>
    /// The type of the widget.
    /// <para>Fixed to value 'accordionUi'.</para>
    /// </summary>
    [JsonProperty( "type" )]
    public override string Type
    {
      get { return "accordionUi"; }
      // Any assigned value, including one read from JSON, is discarded, so Type always reads back
      // as "accordionUi".
      set { }
    }
    #endregion Implementation of IAppBuilderObject
  }
}
