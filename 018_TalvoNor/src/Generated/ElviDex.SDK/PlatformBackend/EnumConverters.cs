/*
 * Reads enums from their JSON strings through StringEnumConverter and turns any failed read into
 * the enum's Unknown member, so a string the enum lacks gives Unknown instead of an exception;
 * subclasses fix the enum type.
 */
using System;
using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.PlatformBackend.DTO;

#nullable enable

/// <summary>
/// Reads and writes an enum by its [EnumMember] values; a value the enum lacks reads as its Unknown member.
/// </summary>
public class UnknownFallbackEnumConverter<TEnum> : ElviDex.Newtonsoft.Json.Converters.StringEnumConverter where TEnum : struct
{
    public UnknownFallbackEnumConverter()
    {
        // Numbers are rejected, so a JSON 2 fails in the base converter and reads as Unknown, not
        // as the member numbered 2.
        AllowIntegerValues = false;
    }

    public override Object? ReadJson(JsonReader reader, Type objectType, Object? existingValue, JsonSerializer serializer)
    {
        try
        {
            return base.ReadJson(reader, objectType, existingValue, serializer);
        }
        catch
        {
            // Enum.Parse is case-sensitive here, so TEnum needs a member named exactly Unknown or
            // this throws ArgumentException. Example: "comment" for PolicyAliasModelEnum reads as
            // Unknown (0).
            return Enum.Parse(typeof(TEnum), "Unknown");
        }
    }
}

// The converters the platform enums name in their [JsonConverter] attributes.
public class NotificationClassEnumConverter : UnknownFallbackEnumConverter<NotificationClassEnum> { }
/// <summary>
/// Each subclass only fixes TEnum; the fallback works only for an enum that declares an Unknown
/// member.
/// </summary>
public class NotificationCreatorEnumConverter : UnknownFallbackEnumConverter<NotificationCreatorEnum> { }
public class NotificationLevelEnumConverter : UnknownFallbackEnumConverter<NotificationLevelEnum> { }
public class NotificationTypeEnumConverter : UnknownFallbackEnumConverter<NotificationTypeEnum> { }
public class OrganizationRoleEnumConverter : UnknownFallbackEnumConverter<OrganizationRoleEnum> { }
public class VisibilityEnumConverter : UnknownFallbackEnumConverter<VisibilityEnum> { }
public class VisibilityFilterEnumConverter : UnknownFallbackEnumConverter<VisibilityFilterEnum> { }
public class ModelStatusEnumConverter : UnknownFallbackEnumConverter<ModelStatusEnum> { }
public class ModelFileTypeEnumConverter : UnknownFallbackEnumConverter<ModelFileTypeEnum> { }
