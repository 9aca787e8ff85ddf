using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using System;

namespace DalraDor.Models.AppBuilder
{
  /// <summary>
  /// Reference to an export.
  /// </summary>
  [Obsolete("Superseded by export control")]
  [JsonObject( MemberSerialization.OptIn )]
  public class AppBuilderExportRef : AppBuilderObject<AppBuilderExportRef>
  {
    #region Implementation of IAppBuilderObject
    /// <inheritdoc />
    public override string AppBuilderTypeName
    {
      get { return "AppBuilder export reference"; }
    }

    /// <inheritdoc />
    public override string AppBuilderTypeNickName
    {
      get { return "SdAppExport"; }
    }

    /// <inheritdoc />
    public override string AppBuilderTypeDescription
    {
      get { return "Reference to an export"; }
    }
    #endregion Implementation of IAppBuilderObject

    /// <summary>
    /// The name of an export.
    /// </summary>
    [JsonProperty( "name", Required = Required.Always )]
    public string Name { get; set; }

    /// <summary>
    /// The ID of the session in which the export with the specified name should be computed.
    /// </summary>
    [JsonProperty( "sessionId" )]
    public string SessionId { get; set; }

    /// <summary>
    /// Overrides of parameter values in this export.
    /// </summary>
    [JsonProperty( "overrides" )]
    public AppBuilderParameterRefOverrides Overrides { get; set; }
  }
}
