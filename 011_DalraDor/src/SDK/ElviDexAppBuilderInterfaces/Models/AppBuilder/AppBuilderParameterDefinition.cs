/*
 * Holds the JSON shapes for parameter definitions and small shared reference types, plus a lenient
 * enum converter. AppBuilderParameterDefinition mirrors a parameter's full description, and its
 * id, name, defval and type may not be explicitly null. The other classes are name/session
 * references and the common label/icon/tooltip props that the legacy action props inherit. The
 * converter reads the open-browser target enum from names only and falls back to Unknown instead
 * of throwing.
 */
using System;
using System.Collections.Generic;
using ElviDex.Newtonsoft.Json;
using ElviDex.SDK.GeometryBackend.DTO;

namespace DalraDor.Models.AppBuilder
{
    /// <summary>
    /// Specification of a parameter
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderParameterDefinition : AppBuilderObject<AppBuilderParameterDefinition>
    {
        public override string AppBuilderTypeName { get { return "AppBuilder parameter definition"; } }
        public override string AppBuilderTypeNickName { get { return "SdAppParamDef"; } }
        public override string AppBuilderTypeDescription { get { return "Definition of a dynamic parameter"; } }

        /// <summary>
        /// Kept as text regardless of Type, so turning it into a number or another kind of value is
        /// left to whoever reads it.
        /// </summary>
        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("id", Required = Required.DisallowNull)]
        public string Id { get; set; }

        [JsonProperty("choices")]
        public List<string> Choices { get; set; }

        [JsonProperty("decimalplaces")]
        public int? DecimalPaces { get; set; }

        [JsonProperty("defval", Required = Required.DisallowNull)]
        public string Defval { get; set; }

        [JsonProperty("format")]
        public List<string> Format { get; set; }

        [JsonProperty("group")]
        public GeometryBackendParameterGroupDto Group { get; set; }

        /// <summary>
        /// Min and Max are nullable, so a missing bound stays null rather than becoming 0.
        /// </summary>
        [JsonProperty("min")]
        public double? Min { get; set; }

        [JsonProperty("max")]
        public double? Max { get; set; }

        [JsonProperty("name", Required = Required.DisallowNull)]
        public string Name { get; set; }

        [JsonProperty("displayname")]
        public string DisplayName { get; set; }

        [JsonProperty("structure")]
        public ParameterStructureEnum? Structure { get; set; }

        /// <summary>
        /// Non-nullable and DisallowNull: an absent key leaves the enum's default value, while an
        /// explicit null fails deserialization.
        /// </summary>
        [JsonProperty("type", Required = Required.DisallowNull)]
        public ParameterTypeEnum Type { get; set; }

        [JsonProperty("visualization")]
        public ParameterVisualisationEnum? Visualization { get; set; }

        [JsonProperty("tooltip")]
        public string Tooltip { get; set; }

        [JsonProperty("order")]
        public int? Order { get; set; }

        [JsonProperty("hint")]
        public string Hint { get; set; }

        [JsonProperty("interval")]
        public double? Interval { get; set; }

        [JsonProperty("umin")]
        public double? UMin { get; set; }

        [JsonProperty("umax")]
        public double? UMax { get; set; }

        [JsonProperty("vmin")]
        public double? VMin { get; set; }

        [JsonProperty("vmax")]
        public double? VMax { get; set; }

        /// <summary>
        /// A plain bool, unlike the nullable flags elsewhere: a missing key reads as false, so
        /// absent and false cannot be told apart.
        /// </summary>
        [JsonProperty("hidden")]
        public bool Hidden { get; set; }

        /// <summary>
        /// Uses the same settings type and JSON key as the parameter control overrides.
        /// </summary>
        [JsonProperty("settings")]
        public AppBuilderParamSettingsGeneric Settings { get; set; }

        [JsonProperty("step")]
        public double? Step { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderParameterDefinitionGroup
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderActionPropsCommon
    {

        [JsonProperty("label")]
        public string Label { get; set; }

        [JsonProperty("icon")]
        public string Icon { get; set; }

        [JsonProperty("tooltip")]
        public string Tooltip { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderImageRefExport
    {
        [JsonProperty("name", Required = Required.DisallowNull)]
        public string Name { get; set; }

        [JsonProperty("sessionId")]
        public string SessionId { get; set; }
    }

    /// <summary>
    /// Has no opt-in attribute, but every property is annotated, so the attributes still fix the
    /// JSON keys.
    /// </summary>
    public class AppBuilderImageRef
    {
        [JsonProperty("export")]
        public AppBuilderImageRefExport Export { get; set; }
        [JsonProperty("href")]
        public string Href { get; set; }
    }

    public class AppBuilderActionParameterRef
    {
        [JsonProperty("name", Required = Required.DisallowNull)]
        public string Name { get; set; }

        [JsonProperty("sessionId")]
        public string SessionId { get; set; }
    }

    /// <summary>
    /// JSON converter for the AppBuilderOpenBrowserTargetEnum
    /// </summary>
    public class AppBuilderOpenBrowserTargetEnumConverter : ElviDex.Newtonsoft.Json.Converters.StringEnumConverter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public AppBuilderOpenBrowserTargetEnumConverter()
        {
            // Integer tokens make the base converter throw, and ReadJson below turns that into
            // Unknown, so only enum names are read as real values.
            AllowIntegerValues = false;
        }

        /// <summary>
        /// Reads JSON
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            try
            {
                // For example, "target": 3, an unrecognised name, or a null for a non-nullable
                // target all throw here and become Unknown.
                return base.ReadJson(reader, objectType, existingValue, serializer);
            }
            catch
            {
                // Every exception is swallowed, and Unknown is returned whatever objectType was
                // requested.
                return AppBuilderOpenBrowserTargetEnum.Unknown;
            }
        }
    }
}
