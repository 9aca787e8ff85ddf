/*
 * Defines the JSON shapes exchanged with the platform backend and the converters that read them
 * through ElviDex.Newtonsoft.Json. Each enum converter extends StringEnumConverter, so enum values
 * travel as names, and it turns any value it cannot read into that enum's Unknown member instead
 * of failing the enclosing payload. EmptyArrayWorkaroundReader reads an object-valued member that
 * may arrive as a JSON array. The remaining classes are property bags whose JsonProperty
 * attributes fix the snake_case wire names. The Patch types hold only nullable members, so a field
 * that is not given stays null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElviDex.Newtonsoft.Json;
using System.Net.Http;
using ElviDex.Newtonsoft.Json.Converters;
using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.SDK.PlatformBackend.DTO;

#nullable enable

#pragma warning disable 1591

/// <summary>
/// Maps names onto AnalyticsTimestampTypeEnum; the other enum converters in this file repeat the
/// same pattern for their own enum and Unknown member.
/// </summary>
public class AnalyticsTimestampTypeEnumConverter : ElviDex.Newtonsoft.Json.Converters.StringEnumConverter
{
    public AnalyticsTimestampTypeEnumConverter()
    {
        // Numeric JSON values are rejected, so a payload sending 2 instead of a name throws inside
        // the base reader and ends in the catch below.
        AllowIntegerValues = false;
    }

    public override Object ReadJson(JsonReader reader, Type objectType, Object? existingValue, JsonSerializer serializer)
    {
        try
        {
            // The base reader matches the string token against the enum's names; for a nullable
            // target a JSON null returns null here without reaching the catch.
            return base.ReadJson(reader, objectType, existingValue, serializer);
        }
        catch
        {
            // Any failure becomes Unknown, whether it is an unrecognised name, a number or a null
            // for a non-nullable target. The original exception is discarded, and reading of the
            // surrounding object continues.
            return AnalyticsTimestampTypeEnum.Unknown;
        }
    }
}

public class CreditMetricTimestampTypeEnumConverter : ElviDex.Newtonsoft.Json.Converters.StringEnumConverter
{
    public CreditMetricTimestampTypeEnumConverter()
    {
        AllowIntegerValues = false;
    }

    public override Object ReadJson(JsonReader reader, Type objectType, Object? existingValue, JsonSerializer serializer)
    {
        try
        {
            return base.ReadJson(reader, objectType, existingValue, serializer);
        }
        catch
        {
            return CreditMetricTimestampTypeEnum.Unknown;
        }
    }
}

public class OrganizationTokenScopeEnumConverter : ElviDex.Newtonsoft.Json.Converters.StringEnumConverter
{
    public OrganizationTokenScopeEnumConverter()
    {
        AllowIntegerValues = false;
    }

    public override Object ReadJson(JsonReader reader, Type objectType, Object? existingValue, JsonSerializer serializer)
    {
        try
        {
            return base.ReadJson(reader, objectType, existingValue, serializer);
        }
        catch
        {
            return OrganizationTokenScopeEnum.Unknown;
        }
    }
}

public class UserTokenScopeEnumConverter : ElviDex.Newtonsoft.Json.Converters.StringEnumConverter
{
    public UserTokenScopeEnumConverter()
    {
        AllowIntegerValues = false;
    }

    public override Object ReadJson(JsonReader reader, Type objectType, Object? existingValue, JsonSerializer serializer)
    {
        try
        {
            return base.ReadJson(reader, objectType, existingValue, serializer);
        }
        catch
        {
            return UserTokenScopeEnum.Unknown;
        }
    }
}

public class TicketTypeEnumConverter : ElviDex.Newtonsoft.Json.Converters.StringEnumConverter
{
    public TicketTypeEnumConverter()
    {
        AllowIntegerValues = false;
    }

    public override Object ReadJson(JsonReader reader, Type objectType, Object? existingValue, JsonSerializer serializer)
    {
        try
        {
            return base.ReadJson(reader, objectType, existingValue, serializer);
        }
        catch
        {
            return TicketTypeEnum.Unknown;
        }
    }
}

/// <summary>
/// Reads an object that may be sent as a JSON array. CanConvert returns false, so the serializer
/// never selects this converter from its converter list. It takes effect only where a JsonConverter
/// attribute attaches it to a member or type, and it only reads.
/// </summary>
public class EmptyArrayWorkaroundReader : ElviDex.Newtonsoft.Json.JsonConverter
{
    public EmptyArrayWorkaroundReader()
    {
    }

    public override Object? ReadJson(JsonReader reader, Type objectType, Object? existingValue, JsonSerializer serializer)
    {
        // Skip consumes the whole array and leaves the reader after its closing bracket, and the
        // member becomes null; items inside a non-empty array are dropped as well.
        if (reader.TokenType == ElviDex.Newtonsoft.Json.JsonToken.StartArray)
        {
            reader.Skip();
            return null;
        }
        if (reader.TokenType == ElviDex.Newtonsoft.Json.JsonToken.Null)
        {
            return null;
        }
        // Any other token must start an object, because JObject.Load throws on a string or number.
        // Conversion uses the same serializer, so its settings and converters still apply to the
        // object's members.
        return JObject.Load(reader).ToObject(objectType, serializer);
    }

    public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
    {
        // Unreachable through the serializer: CanWrite is false, so the default writer is used
        // instead.
        throw new NotSupportedException();
    }

    public override bool CanConvert(Type objectType)
    {
        return false;
    }

    public override bool CanRead { get { return true; } }
    public override bool CanWrite { get { return false; } }
}
/// <summary>
/// default! lets the non-nullable SavedStateId start as null, so a new instance serializes a null
/// id until it is set.
/// </summary>
public class SavedStateSharingCopyDto
{
    [JsonProperty("saved_state_id")]
    public string SavedStateId { get; set; } = default!;

    public SavedStateSharingCopyDto()
    {
    }
}
public class TagPatchDto
{
    [JsonProperty("deleted_at")]
    public bool? DeletedAt { get; set; }

    public TagPatchDto()
    {
    }
}
/// <summary>
/// Every flag is nullable, so an instance can carry any subset of the thirteen settings, and an
/// unset member stays null.
/// </summary>
public class ModelSettingsPatchDto
{
    [JsonProperty("parameters_commit")]
    public bool? ParametersCommit { get; set; }

    [JsonProperty("parameters_disable")]
    public bool? ParametersDisable { get; set; }

    [JsonProperty("hide_data_outputs")]
    public bool? HideDataOutputs { get; set; }

    [JsonProperty("hide_data_outputs_iframe")]
    public bool? HideDataOutputsIframe { get; set; }

    [JsonProperty("hide_desktop_clients")]
    public bool? HideDesktopClients { get; set; }

    [JsonProperty("hide_exports")]
    public bool? HideExports { get; set; }

    [JsonProperty("hide_exports_iframe")]
    public bool? HideExportsIframe { get; set; }

    [JsonProperty("hide_saved_states")]
    public bool? HideSavedStates { get; set; }

    [JsonProperty("hide_saved_states_iframe")]
    public bool? HideSavedStatesIframe { get; set; }

    [JsonProperty("hide_attribute_visualization")]
    public bool? HideAttributeVisualization { get; set; }

    [JsonProperty("hide_attribute_visualization_iframe")]
    public bool? HideAttributeVisualizationIframe { get; set; }

    [JsonProperty("hide_json_menu")]
    public bool? HideJsonMenu { get; set; }

    [JsonProperty("hide_json_menu_iframe")]
    public bool? HideJsonMenuIframe { get; set; }

    public ModelSettingsPatchDto()
    {
    }
}
public class ModelOrganizationSettingsPatchDto
{
    [JsonProperty("confirmed")]
    public bool? Confirmed { get; set; }

    public ModelOrganizationSettingsPatchDto()
    {
    }
}
public class ModelSharingCopyDto
{
    [JsonProperty("model_id")]
    public string ModelId { get; set; } = default!;

    public ModelSharingCopyDto()
    {
    }
}
public class SecretsPatchDto
{
    [JsonProperty("value")]
    public string? Value { get; set; }

    public SecretsPatchDto()
    {
    }
}
/// <summary>
/// Apart from RefreshToken, the scalar members are nullable. RefreshToken always holds a value and
/// reads as false when the field is absent.
/// </summary>
public class ApiClientDto
{
    [JsonProperty("client_id")]
    public string? ClientId { get; set; }

    [JsonProperty("client_name")]
    public string? ClientName { get; set; }

    [JsonProperty("client_secret")]
    public string? ClientSecret { get; set; }

    [JsonProperty("refresh_token")]
    public bool RefreshToken { get; set; } = false;

    [JsonProperty("access_token_lifetime")]
    public int? AccessTokenLifetime { get; set; }

    [JsonProperty("refresh_token_lifetime")]
    public int? RefreshTokenLifetime { get; set; }

    [JsonProperty("refresh_token_limit")]
    public int? RefreshTokenLimit { get; set; }

    [JsonProperty("required_feature")]
    public string? RequiredFeature { get; set; }

    /// <summary>
    /// Starts as null, not as an empty list, unless the JSON or the caller supplies it.
    /// </summary>
    [JsonProperty("allowed_origins")]
    public List<string> AllowedOrigins { get; set; } = default!;

    public ApiClientDto()
    {
    }
}

/// <summary>
/// Same fallback pattern as the converters above: unreadable values become
/// ApiTokenScopesEnum.Unknown.
/// </summary>
public class ApiTokenScopesEnumConverter : ElviDex.Newtonsoft.Json.Converters.StringEnumConverter
{
    public ApiTokenScopesEnumConverter()
    {
        AllowIntegerValues = false;
    }

    public override Object ReadJson(JsonReader reader, Type objectType, Object? existingValue, JsonSerializer serializer)
    {
        try
        {
            return base.ReadJson(reader, objectType, existingValue, serializer);
        }
        catch
        {
            return ApiTokenScopesEnum.Unknown;
        }
    }
}

public class ModelTrustEnumConverter : ElviDex.Newtonsoft.Json.Converters.StringEnumConverter
{
    public ModelTrustEnumConverter()
    {
        AllowIntegerValues = false;
    }

    public override Object ReadJson(JsonReader reader, Type objectType, Object? existingValue, JsonSerializer serializer)
    {
        try
        {
            return base.ReadJson(reader, objectType, existingValue, serializer);
        }
        catch
        {
            return ModelTrustEnum.Unknown;
        }
    }
}

public class ModelTokenScopeEnumConverter : ElviDex.Newtonsoft.Json.Converters.StringEnumConverter
{
    public ModelTokenScopeEnumConverter()
    {
        AllowIntegerValues = false;
    }

    public override Object ReadJson(JsonReader reader, Type objectType, Object? existingValue, JsonSerializer serializer)
    {
        try
        {
            return base.ReadJson(reader, objectType, existingValue, serializer);
        }
        catch
        {
            return ModelTokenScopeEnum.Unknown;
        }
    }
}
