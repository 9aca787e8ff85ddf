using ElviDex.Newtonsoft.Json;
using ElviDex.SDK.Util;

namespace ElviDex.SDK.GeometryBackend.DTO;

/// <summary>
/// Defines a pagination element.
/// </summary>
public class GeometryBackendPaginationDto
{
    /// <summary>
    /// The number of elements queried.
    /// </summary>
    [JsonProperty("limit")]
    public int Limit { get; set; } = default!;

    /// <summary>
    /// The next offset ID to use when to query for more elements.
    /// </summary>
    [JsonProperty("next_offset")]
    public string? NextOffset { get; set; }
}

/// <summary>
/// Defines the settings of a model.
/// </summary>
public class GeometryBackendSettingsDto
{
    /// <summary>
    /// Authentication settings.
    /// </summary>
    [JsonProperty("auth")]
    public GeometryBackendSettingsAuthDto? Authentication { get; set; }

    /// <summary>
    /// Computation settings.
    /// </summary>
    [JsonProperty("compute")]
    public GeometryBackendSettingsComputeDto? Computation { get; set; }

    /// <summary>
    /// Model settings.
    /// </summary>
    [JsonProperty("model")]
    public GeometryBackendSettingsModelDto? Model { get; set; }
}

/// <summary>
/// Defines the settings of a model.
/// </summary>
public class GeometryBackendSettingsModelDto
{
    /// <summary>
    /// Whether the model is allowed to use the 3D CDN when sending 3D data.
    /// </summary>
    [JsonProperty("use_cdn")]
    public bool UseCdn { get; set; }
    /// <summary>
    /// Whether the model type supports the usage of the 3D CDN.
    /// </summary>
    [JsonProperty("cdn_supported")]
    public bool CdnSupported { get; set; }
}

/// <summary>
/// Defines the authentication settings of a model.
/// </summary>
public class GeometryBackendSettingsAuthDto
{
    /// <summary>
    /// Ticket settings.
    /// Only if 'require_ticket' is true (can also be empty).
    /// </summary>
    [JsonProperty("ticket")]
    public GeometryBackendSettingsAuthTicketDto? Ticket { get; set; }

    /// <summary>
    /// Token settings.
    /// Only if 'require_token' is true (can also be empty).
    /// </summary>
    [JsonProperty("token")]
    public GeometryBackendSettingsAuthTokenDto? Token { get; set; }
}

/// <summary>
/// Defines the ticket authentication settings of a model.
/// </summary>
public class GeometryBackendSettingsAuthTicketDto
{
    /// <summary>
    /// Access domains.
    /// Only if empty session can be created from all domains, otherwise list all available domains.
    /// </summary>
    [JsonProperty("accessdomains")]
    public List<string>? Accessdomains { get; set; }

    /// <summary>
    /// Whether the ticket can create a backend session.
    /// </summary>
    [JsonProperty("backendaccess")]
    public bool Backendaccess { get; set; }

    /// <summary>
    /// Whether the ticket can create a frontend or public session.
    /// </summary>
    [JsonProperty("pub")]
    public bool Public { get; set; }
}

/// <summary>
/// Defines the token authentication settings of the model.
/// </summary>
public class GeometryBackendSettingsAuthTokenDto
{
    /// <summary>
    /// Authentication groups.
    /// </summary>
    [JsonProperty("auth_groups")]
    public List<string>? AuthGroups { get; set; }

    /// <summary>
    /// Whether the session the can only be access from an iframe.
    /// </summary>
    [JsonProperty("require_iframe")]
    public bool RequireIframe { get; set; }

    /// <summary>
    /// Whether the session requires an existing token.
    /// </summary>
    [JsonProperty("require_token")]
    public bool RequireToken { get; set; }
}

/// <summary>
/// Defines the computation settings of the model.
/// </summary>
public class GeometryBackendSettingsComputeDto
{
    /// <summary>
    /// Whether the model is only loaded from files (is_3dm). Does no scripting. Always true if 'ftype' is not 'RH6'.
    /// </summary>
    [JsonProperty("deny_scripts")]
    public bool DenyScripts { get; set; }

    /// <summary>
    /// File type.
    /// </summary>
    [JsonProperty("ftype")]
    public ModelFileTypeEnum? FileType { get; set; }

    /// <summary>
    /// Whether the model should always do an initial warmup on load.
    /// </summary>
    [JsonProperty("initial_warmup")]
    public bool InitialWarmup { get; set; }

    /// <summary>
    /// Maximum computation time in seconds.
    /// </summary>
    [JsonProperty("max_comp_time")]
    public int? MaxCompTime { get; set; }

    /// <summary>
    /// Maximum file size in MB for exports. Defaults to 16 MB.
    /// GH: Only if negative, will not be set nor be taken from global settings. Then export collects all export content fetched by GH.
    /// </summary>
    [JsonProperty("max_export_size")]
    public int? MaxExportSize { get; set; }

    /// <summary>
    /// Idle minutes until a session will be deleted.
    /// </summary>
    [JsonProperty("max_idle_minutes")]
    public int? MaxIdleMinutes { get; set; }

    /// <summary>
    /// Maximum file size in MB for model files to be loaded.
    /// </summary>
    [JsonProperty("max_model_size")]
    public int? MaxModelSize { get; set; }

    /// <summary>
    /// Maximum total file size in MB for all outputs. Defaults to 160 MB.
    /// </summary>
    [JsonProperty("max_output_size")]
    public int? MaxOutputSize { get; set; }

    /// <summary>
    /// Texture resolution if not specified in request. Used for export only. Defaults to 512.
    /// </summary>
    [JsonProperty("max_texture_size")]
    public int? MaxTextureSize { get; set; }

    /// <summary>
    /// Maximum time in seconds in which the model is running any operation (like compute).
    /// If this time is exceeded, the state of the model is forcefully reset.
    /// </summary>
    [JsonProperty("max_wait_time")]
    public int? MaxWaitTime { get; set; }

    /// <summary>
    /// Maximum number of loaded sessions in a model.
    /// Only low prio sessions are preloaded up to num_loaded_max, then the oldest up to num_loaded_min.
    /// </summary>
    [JsonProperty("num_loaded_max")]
    public int? NumLoadedMax { get; set; }

    /// <summary>
    /// Minimum number of loaded sessions in a model.
    /// Only low prio sessions are preloaded up to num_loaded_max, then the oldest up to num_loaded_min.
    /// </summary>
    [JsonProperty("num_loaded_min")]
    public int? NumLoadedMin { get; set; }

    /// <summary>
    /// Minimum number of pre-loaded but empty Rhino models.
    /// </summary>
    [JsonProperty("num_preloaded_min")]
    public int? NumPreLoadedMin { get; set; }

    /// <summary>
    /// Number of request allowed per session.
    /// </summary>
    [JsonProperty("session_rate_limit")]
    public int? SessionRateLimit { get; set; }

    /// <summary>
    /// Whether the model is marked trusted (saves backups and keeps vertex welding).
    /// </summary>
    [JsonProperty("trust")]
    public ModelTrustEnum? Trust { get; set; }
}
