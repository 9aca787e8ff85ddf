using DalraDor.Goos;
using DalraDor.Goos.AppBuilder;
using System;

using ElviDex.Newtonsoft.Json;

namespace DalraDor.Models.AppBuilder
{
  /// <summary>
  /// Model for "Set parameter value" action
  /// </summary>
  [JsonObject(MemberSerialization.OptIn)]
  public class AppBuilderActionSetParameterValue :
    AppBuilderWidget<AppBuilderActionSetParameterValue, AppBuilderActionPropsSetParameterValue>,
    IAppBuilderObject<AppBuilderActionSetParameterValue>, IAppBuilderAction
  {
    #region Public properties

    /// <summary>
    /// Identifying name of this model in AppBuilder context
    /// </summary>
    public override string AppBuilderTypeName => $"AppBuilder set parameter value action";

    /// <summary>
    /// Short nickname of this model for debugging purposes
    /// </summary>
    public override string AppBuilderTypeNickName => $"SdAppSetParameterValueAction";

    /// <summary>
    /// A short description of this model.
    /// </summary>
    public override string AppBuilderTypeDescription => $"Action for setting a parameter value";

    /// <summary>
    /// A blueprint type string of this model.
    /// </summary>
    [JsonProperty("type")]
    public override string Type { get => "setParameterValue"; set { } }

    #endregion Public properties
  }
}
