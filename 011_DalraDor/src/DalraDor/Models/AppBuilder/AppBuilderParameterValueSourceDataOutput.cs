using ElviDex.Newtonsoft.Json;

namespace DalraDor.Models.AppBuilder
{
  /// <summary>
  /// Value source of a data output parameter.
  /// </summary>
  [JsonObject(MemberSerialization.OptIn)]
  public class AppBuilderParameterValueSourceDataOutput :
   AppBuilderParameterValueSource<AppBuilderParameterValueSourceDataOutput, AppBuilderParameterValueSourcePropsDataOutput>

  {
    #region Implementation of IAppBuilderObject
    /// <inheritdoc />
    public override string AppBuilderTypeName
    {
      get { return "AppBuilder data output parameter value source"; }
    }

    /// <inheritdoc />
    public override string AppBuilderTypeNickName
    {
      get { return "SdAppDataOutputParamValueSource"; }
    }

    /// <inheritdoc />
    public override string AppBuilderTypeDescription
    {
      get { return "Data output parameter value source"; }
    }

    /// <summary>
    /// The object type, which must be <c>dataOutput</c>.
    /// </summary>
    [JsonProperty( "type" )]
    public override string Type
    {
      get { return "dataOutput"; }
      set { }
    }
    #endregion
  }
}
