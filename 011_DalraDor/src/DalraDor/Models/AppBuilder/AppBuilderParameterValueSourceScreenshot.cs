using ElviDex.Newtonsoft.Json;

namespace DalraDor.Models.AppBuilder
{
  /// <summary>
  /// Properties of a screenshot parameter value source.
  /// </summary>
  [JsonObject(MemberSerialization.OptIn)]
  public class AppBuilderParameterValueSourcePropsScreenshot
  {
    /// <summary>
    /// The content type of the output image, currently the only output type supported is <c>"image/png"</c>.
    /// </summary>
    [JsonProperty( "contentType" )]
    public string ContentType { get; set; }

    /// <summary>
    /// A value between 0 and 1 which defines the quality of the output image.
    /// </summary>
    [JsonProperty( "quality" )]
    public double Quality { get; set; }
  }

  /// <summary>
  /// Value source of a screenshot parameter.
  /// </summary>
  [JsonObject(MemberSerialization.OptIn)]
  public class AppBuilderParameterValueSourceScreenshot :
   AppBuilderParameterValueSource<AppBuilderParameterValueSourceScreenshot, AppBuilderParameterValueSourcePropsScreenshot>
  {
    #region Implementation of IAppBuilderObject
    /// <inheritdoc />
    public override string AppBuilderTypeName
    {
      get { return "AppBuilder screenshot parameter value source"; }
    }

    /// <inheritdoc />
    public override string AppBuilderTypeNickName
    {
      get { return "SdAppScreenshotParamValueSource"; }
    }

    /// <inheritdoc />
    public override string AppBuilderTypeDescription
    {
      get { return "Screenshot parameter value source"; }
    }

    /// <summary>
    /// The object type, which is <c>"screenshot"</c>
    /// </summary>
    [JsonProperty( "type" )]
    public override string Type
    {
      get { return "screenshot"; }
      set { }
    }
    #endregion
  }
}
