using System;
using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.PlatformBackend.DTO;

#nullable enable

// The converters the platform enums name in their [JsonConverter] attributes: an unknown value reads as Unknown.

public class NotificationClassEnumConverter : ElviDex.Newtonsoft.Json.Converters.StringEnumConverter
{
    public NotificationClassEnumConverter()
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
            return NotificationClassEnum.Unknown;
        }
    }
}

public class NotificationCreatorEnumConverter : ElviDex.Newtonsoft.Json.Converters.StringEnumConverter
{
    public NotificationCreatorEnumConverter()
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
            return NotificationCreatorEnum.Unknown;
        }
    }
}

public class NotificationLevelEnumConverter : ElviDex.Newtonsoft.Json.Converters.StringEnumConverter
{
    public NotificationLevelEnumConverter()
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
            return NotificationLevelEnum.Unknown;
        }
    }
}

public class NotificationTypeEnumConverter : ElviDex.Newtonsoft.Json.Converters.StringEnumConverter
{
    public NotificationTypeEnumConverter()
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
            return NotificationTypeEnum.Unknown;
        }
    }
}

public class OrganizationRoleEnumConverter : ElviDex.Newtonsoft.Json.Converters.StringEnumConverter
{
    public OrganizationRoleEnumConverter()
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
            return OrganizationRoleEnum.Unknown;
        }
    }
}

public class VisibilityEnumConverter : ElviDex.Newtonsoft.Json.Converters.StringEnumConverter
{
    public VisibilityEnumConverter()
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
            return VisibilityEnum.Unknown;
        }
    }
}

public class VisibilityFilterEnumConverter : ElviDex.Newtonsoft.Json.Converters.StringEnumConverter
{
    public VisibilityFilterEnumConverter()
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
            return VisibilityFilterEnum.Unknown;
        }
    }
}

public class ModelStatusEnumConverter : ElviDex.Newtonsoft.Json.Converters.StringEnumConverter
{
    public ModelStatusEnumConverter()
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
            return ModelStatusEnum.Unknown;
        }
    }
}

public class ModelFileTypeEnumConverter : ElviDex.Newtonsoft.Json.Converters.StringEnumConverter
{
    public ModelFileTypeEnumConverter()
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
            return ModelFileTypeEnum.Unknown;
        }
    }
}
