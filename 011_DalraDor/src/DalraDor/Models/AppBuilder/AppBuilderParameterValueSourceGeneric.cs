using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;

namespace DalraDor.Models.AppBuilder
{
  /// <summary>
  /// Value source of a parameter of a generic type.
  /// </summary>
  [JsonObject(MemberSerialization.OptIn)]
  public class AppBuilderParameterValueSourceGeneric :
   AppBuilderParameterValueSource<AppBuilderParameterValueSourceGeneric, JObject>
  {
    #region Implementation of IAppBuilderObject
    /// <inheritdoc />
    public override string AppBuilderTypeName
    {
      get { return "AppBuilder parameter value source"; }
    }

    /// <inheritdoc />
    public override string AppBuilderTypeNickName
    {
      get { return "SdAppParamValueSource"; }
    }

    /// <inheritdoc />
    public override string AppBuilderTypeDescription
    {
      get { return "Generic parameter value source"; }
    }

    /// <summary>
    /// The object type.
    /// </summary>
    [JsonProperty( "type", Required = Required.Always)]
    public override string Type { get; set; }
    #endregion
  }
}
