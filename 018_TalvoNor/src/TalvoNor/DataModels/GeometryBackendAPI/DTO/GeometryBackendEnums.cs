/*
 * Provides Newtonsoft.Json enum converters that read enum members from their wire strings and fall
 * back to each enum's Unknown member instead of failing the whole deserialization. Each converter
 * derives from StringEnumConverter, turns integer input off in its constructor, and wraps the base
 * ReadJson in a catch-all that returns the Unknown value of the one enum it serves. Writing is
 * left to the base class, so members go out as their EnumMember strings. The two enums declared
 * here attach their converter through a JsonConverter attribute, so every property of that type
 * uses it without further setup.
 */
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace ElviDex.SDK.GeometryBackend.DTO;

/// <inheritdoc/>
public class ModelComputationStatusEnumConverter : StringEnumConverter
{
    /// <summary>
    /// The constructor.
    /// </summary>
    public ModelComputationStatusEnumConverter()
    {
        // With integers disallowed, a numeric token such as 2, or a numeric string such as "2",
        // makes the base ReadJson throw, and the override below turns that into Unknown, so a
        // member is taken only from its string name.
        AllowIntegerValues = false;
    }

    /// <inheritdoc/>
    public override object ReadJson(
        Newtonsoft.Json.JsonReader reader,
        Type objectType,
        object? existingValue,
        Newtonsoft.Json.JsonSerializer serializer)
    {
        // The catch has no filter, so any exception from the base parse is absorbed here, and one
        // unexpected value from the server leaves the rest of the object readable.
        try
        {
            return base.ReadJson(reader, objectType, existingValue, serializer);
        }
        catch
        {
            // The fallback is a boxed ModelComputationStatusEnum, so this converter fits only
            // properties of that enum type; on any other type the returned value would not match
            // objectType.
            return ModelComputationStatusEnum.Unknown;
        }
    }
}

/// <summary>
/// Represents the type of a model cleanup process.
/// </summary>
[JsonConverter(typeof(ModelCleanupProcessTypeEnumConverter))]
public enum ModelCleanupProcessTypeEnum
{

    /// <summary>
    /// Serialization writes this string rather than the member name, and reading matches against
    /// it.
    /// </summary>
    [EnumMember(Value = "export")]
    Export,

    [EnumMember(Value = "output")]
    Output,

    [EnumMember(Value = "texture")]
    Texture,

    /// <summary>
    /// Undefined is a real wire value, "undefined", kept apart from Unknown, which the converter
    /// also returns when input cannot be read.
    /// </summary>
    [EnumMember(Value = "undefined")]
    Undefined,

    /// <summary>
    /// Trace: "texture" reads as Texture and "unknown" reads as Unknown. "archive" or 3 throws in
    /// the base and also ends as Unknown, so after reading, a sent "unknown" cannot be told apart
    /// from a bad value.
    /// </summary>
    [EnumMember(Value = "unknown")]
    Unknown,
}

/// <inheritdoc/>
public class ModelCleanupProcessTypeEnumConverter : StringEnumConverter
{
    /// <summary>
    /// The constructor.
    /// </summary>
    public ModelCleanupProcessTypeEnumConverter()
    {
        // This uses the same integer rule as the other converters, so numeric tokens also reach
        // the catch below.
        AllowIntegerValues = false;
    }

    /// <inheritdoc/>
    public override object ReadJson(
        Newtonsoft.Json.JsonReader reader,
        Type objectType,
        object? existingValue,
        Newtonsoft.Json.JsonSerializer serializer)
    {
        try
        {
            return base.ReadJson(reader, objectType, existingValue, serializer);
        }
        catch
        {
            // WriteJson is not overridden, so writing this fallback back out sends "unknown", and
            // the text that failed to parse is not kept.
            return ModelCleanupProcessTypeEnum.Unknown;
        }
    }
}

/// <inheritdoc/>
public class TokenScopeEnumConverter : StringEnumConverter
{
    /// <summary>
    /// The constructor.
    /// </summary>
    public TokenScopeEnumConverter()
    {
        // Integer input is turned off here too, so scopes are read only by name.
        AllowIntegerValues = false;
    }

    /// <inheritdoc/>
    public override object ReadJson(
        Newtonsoft.Json.JsonReader reader,
        Type objectType,
        object? existingValue,
        Newtonsoft.Json.JsonSerializer serializer)
    {
        try
        {
            // A string that matches no TokenScopeEnum member makes the base throw.
            return base.ReadJson(reader, objectType, existingValue, serializer);
        }
        catch
        {
            // That failure is swallowed and this member is returned instead.
            return TokenScopeEnum.Unknown;
        }
    }
}

/// <inheritdoc/>
public class OutputChunkTypehintEnumConverter : StringEnumConverter
{
    /// <summary>
    /// The constructor.
    /// </summary>
    public OutputChunkTypehintEnumConverter()
    {
        // Integer input is disallowed, as in every converter in this file.
        AllowIntegerValues = false;
    }

    /// <inheritdoc/>
    public override object ReadJson(
        Newtonsoft.Json.JsonReader reader,
        Type objectType,
        object? existingValue,
        Newtonsoft.Json.JsonSerializer serializer)
    {
        try
        {
            // A JSON null also ends in the catch when the target property is a non-nullable enum,
            // because the base throws for it; a nullable property gets null back from the base
            // instead.
            return base.ReadJson(reader, objectType, existingValue, serializer);
        }
        catch
        {
            // The returned value must be an OutputChunkTypehintEnum, so the converter serves only
            // that enum.
            return OutputChunkTypehintEnum.Unknown;
        }
    }
}

/// <inheritdoc/>
public class ModelFileTypeEnumConverter : StringEnumConverter
{
    /// <summary>
    /// The constructor.
    /// </summary>
    public ModelFileTypeEnumConverter()
    {
        // Integer values are rejected, as in every converter in this file.
        AllowIntegerValues = false;
    }

    /// <inheritdoc/>
    public override object ReadJson(
        Newtonsoft.Json.JsonReader reader,
        Type objectType,
        object? existingValue,
        Newtonsoft.Json.JsonSerializer serializer)
    {
        try
        {
            return base.ReadJson(reader, objectType, existingValue, serializer);
        }
        catch
        {
            // Any unreadable file type becomes ModelFileTypeEnum.Unknown rather than an error.
            return ModelFileTypeEnum.Unknown;
        }
    }
}

/// <inheritdoc/>
public class ModelStatusEnumConverter : StringEnumConverter
{
    /// <summary>
    /// The constructor.
    /// </summary>
    public ModelStatusEnumConverter()
    {
        // Integer values are rejected, as in every converter in this file.
        AllowIntegerValues = false;
    }

    /// <inheritdoc/>
    public override object ReadJson(
        Newtonsoft.Json.JsonReader reader,
        Type objectType,
        object? existingValue,
        Newtonsoft.Json.JsonSerializer serializer)
    {
        try
        {
            return base.ReadJson(reader, objectType, existingValue, serializer);
        }
        catch
        {
            // An unreadable status becomes ModelStatusEnum.Unknown, so callers see a value instead
            // of an exception.
            return ModelStatusEnum.Unknown;
        }
    }
}

/// <inheritdoc/>
public class ModelTrustEnumConverter : StringEnumConverter
{
    /// <summary>
    /// The constructor.
    /// </summary>
    public ModelTrustEnumConverter()
    {
        // Integer values are rejected, as in every converter in this file.
        AllowIntegerValues = false;
    }

    /// <inheritdoc/>
    public override object ReadJson(
        Newtonsoft.Json.JsonReader reader,
        Type objectType,
        object? existingValue,
        Newtonsoft.Json.JsonSerializer serializer)
    {
        try
        {
            return base.ReadJson(reader, objectType, existingValue, serializer);
        }
        catch
        {
            // An unreadable trust value becomes ModelTrustEnum.Unknown.
            return ModelTrustEnum.Unknown;
        }
    }
}

/// <inheritdoc/>
public class ParameterStructureEnumConverter : StringEnumConverter
{
    /// <summary>
    /// The constructor.
    /// </summary>
    public ParameterStructureEnumConverter()
    {
        // Integer values are rejected, as in every converter in this file.
        AllowIntegerValues = false;
    }

    /// <inheritdoc/>
    public override object ReadJson(
        Newtonsoft.Json.JsonReader reader,
        Type objectType,
        object? existingValue,
        Newtonsoft.Json.JsonSerializer serializer)
    {
        try
        {
            return base.ReadJson(reader, objectType, existingValue, serializer);
        }
        catch
        {
            // An unreadable structure value becomes ParameterStructureEnum.Unknown.
            return ParameterStructureEnum.Unknown;
        }
    }
}

/// <summary>
/// The export’s typehint.
/// </summary>
[JsonConverter(typeof(ExportTypeEnumConverter))]
public enum ExportTypeEnum
{
    /// <summary>
    /// These strings are matched whole, so "asset.template.js" and "asset.template.json" map to two
    /// separate members.
    /// </summary>
    [EnumMember(Value = "asset.template.js")]
    AssetTemplateJs,

    [EnumMember(Value = "asset.template.json")]
    AssetTemplateJson,

    /// <summary>
    /// "geometry/gltf-binary" and the "geometry/glb" below are distinct members, and a check for
    /// one does not match the other.
    /// </summary>
    [EnumMember(Value = "geometry/gltf-binary")]
    GeometryGltfBinary,

    [EnumMember(Value = "geometry/glb")]
    GeometryGlb,

    [EnumMember(Value = "image/jpeg")]
    ImageJpeg,

    [EnumMember(Value = "image/png")]
    ImagePng,

    [EnumMember(Value = "model/usdz")]
    ModelUsdz,

    [EnumMember(Value = "video/mp4")]
    VideoMp4,

    /// <summary>
    /// Unknown is both the explicit "unknown" string and the fallback returned by
    /// ExportTypeEnumConverter.
    /// </summary>
    [EnumMember(Value = "unknown")]
    Unknown,
}

/// <inheritdoc/>
public class ExportTypeEnumConverter : StringEnumConverter
{
    /// <summary>
    /// The constructor.
    /// </summary>
    public ExportTypeEnumConverter()
    {
        // Integer values are rejected, so an export type is read only from its string.
        AllowIntegerValues = false;
    }

    /// <inheritdoc/>
    public override object ReadJson(
        Newtonsoft.Json.JsonReader reader,
        Type objectType,
        object? existingValue,
        Newtonsoft.Json.JsonSerializer serializer)
    {
        try
        {
            return base.ReadJson(reader, objectType, existingValue, serializer);
        }
        catch
        {
            // The boxed ExportTypeEnum matches the type named in the JsonConverter attribute on
            // that enum.
            return ExportTypeEnum.Unknown;
        }
    }
}

#region Configuration Specification Enums

/// <inheritdoc/>
public class ParameterVisualisationEnumConverter : StringEnumConverter
{
    /// <summary>
    /// The constructor.
    /// </summary>
    public ParameterVisualisationEnumConverter()
    {
        // Integer values are rejected, as in every converter in this file.
        AllowIntegerValues = false;
    }

    /// <inheritdoc/>
    public override object ReadJson(
        Newtonsoft.Json.JsonReader reader,
        Type objectType,
        object? existingValue,
        Newtonsoft.Json.JsonSerializer serializer)
    {
        try
        {
            return base.ReadJson(reader, objectType, existingValue, serializer);
        }
        catch
        {
            // An unreadable visualisation value becomes ParameterVisualisationEnum.Unknown.
            return ParameterVisualisationEnum.Unknown;
        }
    }
}

/// <inheritdoc/>
public class ParameterTypeEnumConverter : StringEnumConverter
{
    /// <summary>
    /// The constructor.
    /// </summary>
    public ParameterTypeEnumConverter()
    {
        // Integer values are rejected, as in every converter in this file.
        AllowIntegerValues = false;
    }

    /// <inheritdoc/>
    public override object ReadJson(
        Newtonsoft.Json.JsonReader reader,
        Type objectType,
        object? existingValue,
        Newtonsoft.Json.JsonSerializer serializer)
    {
        try
        {
            return base.ReadJson(reader, objectType, existingValue, serializer);
        }
        catch
        {
            // An unreadable parameter type becomes ParameterTypeEnum.Unknown rather than failing
            // the enclosing object.
            return ParameterTypeEnum.Unknown;
        }
    }
}

#endregion
