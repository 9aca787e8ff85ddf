/*
 * Describes a control bound to a parameter. Its props name the parameter, optionally with a
 * session id, and may carry overrides whose JSON keys (displayname, hidden, tooltip, settings,
 * step) match those of AppBuilderParameterDefinition. The control's type string is fixed to
 * "parameter".
 */
using ElviDex.Newtonsoft.Json;

namespace DalraDor.Models.AppBuilder
{
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderControlPropsParameterRef
    {
        /// <summary>
        /// Required only in the DisallowNull sense: the key may be missing, but an explicit null
        /// fails deserialization.
        /// </summary>
        [JsonProperty("name", Required = Required.DisallowNull)]
        public string Name { get; set; }

        [JsonProperty("sessionId")]
        public string SessionId { get; set; }

        [JsonProperty("disableIfDirty")]
        public bool? DisableIfDirty { get; set; }

        [JsonProperty("acceptRejectMode")]
        public bool? AcceptRejectMode { get; set; }

        [JsonProperty("overrides")]
        public AppBuilderControlPropsParameterRefOverrides Overrides { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderControlPropsParameterRefOverrides
    {
        [JsonProperty("displayname")]
        public string DisplayName { get; set; }

        /// <summary>
        /// Nullable, so an absent key leaves null, which stays distinct from an explicit false.
        /// </summary>
        [JsonProperty("hidden")]
        public bool? Hidden { get; set; }

        [JsonProperty("tooltip")]
        public string Tooltip { get; set; }

        [JsonProperty("settings")]
        public AppBuilderParamSettingsGeneric Settings { get; set; }

        [JsonProperty("step")]
        public double? Step { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderControlParameterRef : AppBuilderControl<AppBuilderControlParameterRef, AppBuilderControlPropsParameterRef>
    {
        public override string AppBuilderTypeName { get { return "AppBuilder parameter control"; } }
        public override string AppBuilderTypeNickName { get { return "SdAppParameterControl"; } }
        public override string AppBuilderTypeDescription { get { return "Control for a parameter"; } }

        /// <summary>
        /// The empty setter drops any incoming value, so "parameter" is what gets serialized.
        /// </summary>
        [JsonProperty("type")]
        public override string Type { get { return "parameter"; } set { } }
    }
}
