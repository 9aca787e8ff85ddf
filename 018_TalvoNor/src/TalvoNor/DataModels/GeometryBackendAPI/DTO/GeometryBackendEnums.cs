using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace ElviDex.SDK.GeometryBackend.DTO;

/// <summary>
/// Various types of computations in Geometry Backend model.
/// </summary>
[JsonConverter(typeof(ModelComputationStatusEnumConverter))]
public enum ModelComputationStatusEnum
{
    [EnumMember(Value = "scheduled")]
    Scheduled,

    [EnumMember(Value = "processing")]
    Processing,

    [EnumMember(Value = "finished")]
    Finished,

    [EnumMember(Value = "terminated")]
    Terminated,

    [EnumMember(Value = "unknown")]
    Unknown,
}

/// <inheritdoc/>
public class ModelComputationStatusEnumConverter : StringEnumConverter
{
    /// <summary>
    /// The constructor.
    /// </summary>
    public ModelComputationStatusEnumConverter()
    {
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

    [EnumMember(Value = "export")]
    Export,

    [EnumMember(Value = "output")]
    Output,

    [EnumMember(Value = "texture")]
    Texture,

    [EnumMember(Value = "undefined")]
    Undefined,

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
            return ModelCleanupProcessTypeEnum.Unknown;
        }
    }
}

/// <summary>
/// Represents the scope of a token.
/// </summary>
[JsonConverter(typeof(TokenScopeEnumConverter))]
public enum TokenScopeEnum
{
    [EnumMember(Value = "read")]
    Read,

    [EnumMember(Value = "write")]
    Write,

    [EnumMember(Value = "execute")]
    Execute,

    [EnumMember(Value = "execute_cache")]
    ExecuteCache,

    [EnumMember(Value = "upload")]
    Upload,

    [EnumMember(Value = "create")]
    Create,

    [EnumMember(Value = "update")]
    Update,

    [EnumMember(Value = "delete")]
    Delete,

    [EnumMember(Value = "unknown")]
    Unknown,
}

/// <inheritdoc/>
public class TokenScopeEnumConverter : StringEnumConverter
{
    /// <summary>
    /// The constructor.
    /// </summary>
    public TokenScopeEnumConverter()
    {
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
            return TokenScopeEnum.Unknown;
        }
    }
}

/// <summary>
/// Represents a typehint for any binary output data (outputs and exports).
/// </summary>
[JsonConverter(typeof(OutputChunkTypehintEnumConverter))]
public enum OutputChunkTypehintEnum
{
    [EnumMember(Value = "unknown")]
    Unknown,

    [EnumMember(Value = "image/png")]
    ImagePng,

    [EnumMember(Value = "image/jpeg")]
    ImageJpeg,

    [EnumMember(Value = "text/html")]
    TextHtml,

    [EnumMember(Value = "text/plain")]
    TextPlain,

    [EnumMember(Value = "text/csv")]
    TextCsv,

    [EnumMember(Value = "application/json")]
    ApplicationJson,

    [EnumMember(Value = "application/xml")]
    ApplicationXml,

    [EnumMember(Value = "application/octet-stream")]
    ApplicationOctetStream,

    [EnumMember(Value = "model/gltf-binary")]
    ModelGltfBinary,

    [EnumMember(Value = "model/usdz")]
    ModelUsdz,

    [EnumMember(Value = "video/quicktime")]
    VideoQuicktime,
}

/// <inheritdoc/>
public class OutputChunkTypehintEnumConverter : StringEnumConverter
{
    /// <summary>
    /// The constructor.
    /// </summary>
    public OutputChunkTypehintEnumConverter()
    {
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
            return OutputChunkTypehintEnum.Unknown;
        }
    }
}

/// <summary>
/// Represents the type of a model.
/// </summary>
[JsonConverter(typeof(ModelFileTypeEnumConverter))]
public enum ModelFileTypeEnum
{
    [EnumMember(Value = "3dm")]
    Rhino3dm,

    [EnumMember(Value = "gh")]
    GhGrasshopper,

    [EnumMember(Value = "json")]
    JsonReadonly,

    [EnumMember(Value = "unknown")]
    Unknown,
}

/// <inheritdoc/>
public class ModelFileTypeEnumConverter : StringEnumConverter
{
    /// <summary>
    /// The constructor.
    /// </summary>
    public ModelFileTypeEnumConverter()
    {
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
            return ModelFileTypeEnum.Unknown;
        }
    }
}

/// <summary>
/// Represents the status of a model.
/// </summary>
[JsonConverter(typeof(ModelStatusEnumConverter))]
public enum ModelStatusEnum
{
    [EnumMember(Value = "enabled")]
    Enabled,

    [EnumMember(Value = "disabled")]
    Disabled,

    [EnumMember(Value = "unknown")]
    Unknown,
}

/// <inheritdoc/>
public class ModelStatusEnumConverter : StringEnumConverter
{
    /// <summary>
    /// The constructor.
    /// </summary>
    public ModelStatusEnumConverter()
    {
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
            return ModelStatusEnum.Unknown;
        }
    }
}

/// <summary>
/// Represents the trust level of a model.
/// </summary>
[JsonConverter(typeof(ModelTrustEnumConverter))]
public enum ModelTrustEnum
{
    [EnumMember(Value = "trusted")]
    Trusted,

    [EnumMember(Value = "untrusted")]
    Untrusted,

    [EnumMember(Value = "unknown")]
    Unknown,
}

/// <inheritdoc/>
public class ModelTrustEnumConverter : StringEnumConverter
{
    /// <summary>
    /// The constructor.
    /// </summary>
    public ModelTrustEnumConverter()
    {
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
            return ModelTrustEnum.Unknown;
        }
    }
}

/// <summary>
/// Represents how the parameter is structured.
/// </summary>
[JsonConverter(typeof(ParameterStructureEnumConverter))]
public enum ParameterStructureEnum
{
    [EnumMember(Value = "item")]
    Item,

    [EnumMember(Value = "list")]
    List,

    [EnumMember(Value = "tree")]
    Tree,

    [EnumMember(Value = "unknown")]
    Unknown,
}

/// <inheritdoc/>
public class ParameterStructureEnumConverter : StringEnumConverter
{
    /// <summary>
    /// The constructor.
    /// </summary>
    public ParameterStructureEnumConverter()
    {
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
    [EnumMember(Value = "asset.template.js")]
    AssetTemplateJs,

    [EnumMember(Value = "asset.template.json")]
    AssetTemplateJson,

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
            return ExportTypeEnum.Unknown;
        }
    }
}

#region Configuration Specification Enums

/// <summary>
/// Represents how the parameter should be visualized.
/// </summary>
[JsonConverter(typeof(ParameterVisualisationEnumConverter))]
public enum ParameterVisualisationEnum
{
    [EnumMember(Value = "number_slider")]
    NumberSlider,

    [EnumMember(Value = "string_interaction")]
    StringInteraction,

    [EnumMember(Value = "treeview_interaction")]
    TreeviewInteraction,

    [EnumMember(Value = "boolean_toggle")]
    BooleanToggle,

    [EnumMember(Value = "color_picker")]
    ColorPicker,

    [EnumMember(Value = "dropdown_single")]
    DropdownSingle,

    [EnumMember(Value = "dropdown_multi")]
    DropdownMulti,

    [EnumMember(Value = "image_picker")]
    ImagePicker,

    [EnumMember(Value = "file_upload")]
    FileUpload,

    [EnumMember(Value = "unknown")]
    Unknown,
}

/// <inheritdoc/>
public class ParameterVisualisationEnumConverter : StringEnumConverter
{
    /// <summary>
    /// The constructor.
    /// </summary>
    public ParameterVisualisationEnumConverter()
    {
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
            return ParameterVisualisationEnum.Unknown;
        }
    }
}

/// <summary>
/// Represents the type of a parameter.
/// </summary>
[JsonConverter(typeof(ParameterTypeEnumConverter))]
public enum ParameterTypeEnum
{
    /// <summary>
    /// Parameter is a number.
    /// </summary>
    [EnumMember(Value = "Int")]
    Int,

    /// <summary>
    /// Parameter is a decimal number.
    /// </summary>
    [EnumMember(Value = "Float")]
    Float,

    /// <summary>
    /// Parameter is a boolean.
    /// </summary>
    [EnumMember(Value = "Bool")]
    Bool,

    /// <summary>
    /// Parameter is a string.
    /// </summary>
    [EnumMember(Value = "String")]
    String,

    /// <summary>
    /// Parameter is an enumeration.
    /// </summary>
    [EnumMember(Value = "Enum")]
    Enum,

    /// <summary>
    /// Parameter is a geometry.
    /// Needs to be encoded with the https://www.npmjs.com/package/comlink package.
    /// </summary>
    [EnumMember(Value = "Com")]
    Com,

    /// <summary>
    /// Parameter is an image.
    /// </summary>
    [EnumMember(Value = "Image")]
    Image,

    /// <summary>
    /// Parameter is a color.
    /// </summary>
    [EnumMember(Value = "Color")]
    Color,

    /// <summary>
    /// Parameter is a dictionary.
    /// </summary>
    [EnumMember(Value = "Dict")]
    Dict,

    /// <summary>
    /// Parameter is an unknown type.
    /// </summary>
    [EnumMember(Value = "unknown")]
    Unknown,
}

/// <inheritdoc/>
public class ParameterTypeEnumConverter : StringEnumConverter
{
    /// <summary>
    /// The constructor.
    /// </summary>
    public ParameterTypeEnumConverter()
    {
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
            return ParameterTypeEnum.Unknown;
        }
    }
}

#endregion
