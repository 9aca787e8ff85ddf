using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.SDK.GeometryBackend.DTO;

/// <summary>
/// Describes a ElviDex parameter.
/// </summary>
public class GeometryBackendParameterDto
{
    /// <summary>
    /// ID of the parameter.
    /// </summary>
    [JsonProperty("id")]
    public string? Id { get; set; }

    /// <summary>
    /// List of choices.
    /// </summary>
    [JsonProperty("choices")]
    public List<string>? Choices { get; set; }

    /// <summary>
    /// Decimal places of the decimal part displayed in the UI.
    /// Does not affect the actual value/precision in the part script.
    /// </summary>
    [JsonProperty("decimalplaces")]
    public int? DecimalPlaces { get; set; }

    /// <summary>
    /// Default value.
    /// </summary>
    [JsonProperty("defval")]
    public string? Defval { get; set; }

    /// <summary>
    /// Format of a color parameter value.
    /// </summary>
    [JsonProperty("format")]
    public List<string>? Format { get; set; }

    /// <summary>
    /// Group.
    /// </summary>
    [JsonProperty("group")]
    public GeometryBackendParameterGroupDto? Group { get; set; }

    /// <summary>
    /// Minimum value. Will adapt current value automatically.
    /// </summary>
    [JsonProperty("min")]
    public double? Min { get; set; }

    /// <summary>
    /// Maximum value. Will adapt current value automatically.
    /// </summary>
    [JsonProperty("max")]
    public double? Max { get; set; }

    /// <summary>
    /// Name of the parameter.
    /// </summary>
    [JsonProperty("name")]
    public string? Name { get; set; }

    /// <summary>
    /// Display name of the parameter.
    /// </summary>
    [JsonProperty("displayname")]
    public string? DisplayName { get; set; }

    /// <summary>
    /// Structure/container type of the parameter values.
    /// </summary>
    [JsonProperty("structure")]
    public ParameterStructureEnum? Structure { get; set; }

    /// <summary>
    /// Value type of the parameter.
    /// </summary>
    [JsonProperty("type")]
    public ParameterTypeEnum Type { get; set; }

    /// <summary>
    /// Visualisation mode.
    /// </summary>
    [JsonProperty("visualization")]
    public ParameterVisualisationEnum Visualization { get; set; }

    /// <summary>
    /// Hover tooltip text.
    /// </summary>
    [JsonProperty("tooltip")]
    public string? Tooltip { get; set; }

    /// <summary>
    /// Sorting order.
    /// </summary>
    [JsonProperty("order")]
    public int? Order { get; set; }

    /// <summary>
    /// Hint.
    /// </summary>
    [JsonProperty("hint")]
    public string? Hint { get; set; }

    /// <summary>
    /// Slider step size.
    /// </summary>
    [JsonProperty("interval")]
    public double? Interval { get; set; }

    /// <summary>
    /// Curve domain minimum.
    /// </summary>
    [JsonProperty("umin")]
    public double? UMin { get; set; }

    /// <summary>
    /// Curve domain maximum.
    /// </summary>
    [JsonProperty("umax")]
    public double? UMax { get; set; }

    /// <summary>
    /// Surface domain minimum (V direction).
    /// </summary>
    [JsonProperty("vmin")]
    public double? VMin { get; set; }

    /// <summary>
    /// Surface domain maximum (V direction).
    /// </summary>
    [JsonProperty("vmax")]
    public double? VMax { get; set; }

    /// <summary>
    /// Visibility.
    /// </summary>
    [JsonProperty("hidden")]
    public bool Hidden { get; set; }

    /// <summary>
    /// Additional settings. Here you can store custom properties used in the Guide Server application.
    /// The Guide Server application is not part of this SDK, but an additional library you need to install.
    /// You can also store additional properties. If you do so, you need to create appropriate properties in the derived class.
    /// </summary>
    [JsonProperty("settings")]
    public Dictionary<string, JToken>? Settings { get; set; }
}
