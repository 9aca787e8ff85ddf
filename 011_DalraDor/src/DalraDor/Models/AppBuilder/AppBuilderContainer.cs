using ElviDex.Newtonsoft.Json;
using System.Collections.Generic;

namespace DalraDor.Models.AppBuilder
{
  /// <summary>
  /// Reference to a container.
  /// </summary>
  [JsonObject( MemberSerialization.OptIn )]
  public class AppBuilderContainer : AppBuilderObject<AppBuilderContainer>
  {
    #region Implementation of IAppBuilderObject
    /// <inheritdoc />
    public override string AppBuilderTypeName
    {
      get { return "AppBuilder Container"; }
    }

    /// <inheritdoc />
    public override string AppBuilderTypeNickName
    {
      get { return "C"; }
    }

    /// <inheritdoc />
    public override string AppBuilderTypeDescription
    {
      get { return "Container for tabs and widgets"; }
    }
    #endregion Implementation of IAppBuilderObject

    /// <summary>
    /// The name of an container.
    /// </summary>
    [JsonProperty( "name", Required = Required.Always )]
    public string Name { get; set; }

    /// <summary>
    /// A set of container properties.
    /// </summary>
    [JsonProperty( "props", Required = Required.Default )]
    public AppBuilderContainerProps Props { get; set; }

    /// <summary>
    /// Additional tabs shown directly in the container.
    /// </summary>
    [JsonProperty( "tabs" )]
    public List<AppBuilderTab> Tabs { get; set; }

    /// <summary>
    /// Additional widgets shown directly in the container.
    /// </summary>
    [JsonProperty( "widgets" )]
    public List<AppBuilderWidgetGeneric> Widgets { get; set; }

    /// <summary>
    /// Empty constructor
    /// </summary>
    public AppBuilderContainer() { }

    /// <summary>
    /// Clone constructor
    /// </summary>
    /// <param name="other"></param>
    public AppBuilderContainer( AppBuilderContainer other )
    {
      // A null source leaves every member null, as the empty constructor does.
      if ( other == null )
        return;

      // Strings are immutable, so the reference is copied as is.
      Name = other.Name;
      // Props is cloned too, not shared.
      Props = other.Props?.Clone();
      // ConvertAll builds new lists of cloned entries, so edits to the copy never reach the
      // source. A null list stays null rather than becoming empty, and every entry must be
      // non-null.
      Tabs = other.Tabs != null ? other.Tabs.ConvertAll( t => t.Clone() ) : null;
      Widgets = other.Widgets != null ? other.Widgets.ConvertAll( w => w.Clone() ) : null;
    }
  }
}
