/*
 * Models the sources a parameter value can come from: sdtf, export and model state. Each is a
 * subclass of AppBuilderParameterValueSource with its own props and a fixed type string. The sdtf
 * and export props name an item with an optional session id, and sdtf also takes an optional chunk
 * given by id and name. The model-state props reuse the create-model-state props and add one flag.
 * A props class for data outputs sits beside them.
 */
using ElviDex.Newtonsoft.Json;

namespace DalraDor.Models.AppBuilder
{
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderParameterValueSourcePropsSdtf
    {
        [JsonProperty("sessionId")]
        public string SessionId { get; set; }

        /// <summary>
        /// DisallowNull: the key may be absent, but an explicit null fails deserialization.
        /// </summary>
        [JsonProperty("name", Required = Required.DisallowNull)]
        public string Name { get; set; }

        /// <summary>
        /// Optional, and null when the key is missing.
        /// </summary>
        [JsonProperty("chunk")]
        public AppBuilderParameterValueSourcePropsSdtfChunk Chunk {get;set;}
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderParameterValueSourcePropsSdtfChunk
    {
        [JsonProperty("id")]
        public string Id {get;set;}
        
        [JsonProperty("name")]
        public string Name {get;set;}
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderParameterValueSourceSdtf : AppBuilderParameterValueSource<AppBuilderParameterValueSourceSdtf, AppBuilderParameterValueSourcePropsSdtf>
    {
        public override string AppBuilderTypeName { get { return "AppBuilder sdtf parameter value source"; } }
        public override string AppBuilderTypeNickName { get { return "SdAppSdtfParamValueSource"; } }
        public override string AppBuilderTypeDescription { get { return "Sdtf parameter value source"; } }

        /// <summary>
        /// The type is fixed: the no-op setter ignores the JSON value, so "sdtf" is what gets
        /// written out.
        /// </summary>
        [JsonProperty("type")]
        public override string Type { get { return "sdtf"; } set { } }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderParameterValueSourcePropsExport
    {
        [JsonProperty("sessionId")]
        public string SessionId { get; set; }

        [JsonProperty("name", Required = Required.DisallowNull)]
        public string Name { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderParameterValueSourceExport : AppBuilderParameterValueSource<AppBuilderParameterValueSourceExport, AppBuilderParameterValueSourcePropsExport>
    {
        public override string AppBuilderTypeName { get { return "AppBuilder export parameter value source"; } }
        public override string AppBuilderTypeNickName { get { return "SdAppExportParamValueSource"; } }
        public override string AppBuilderTypeDescription { get { return "Export parameter value source"; } }

        [JsonProperty("type")]
        public override string Type { get { return "export"; } set { } }
    }

    /// <summary>
    /// Inherits the parameter include and exclude lists and the legacy image fields from the action
    /// props, so both share the same JSON keys.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderParameterValueSourcePropsModelState : AppBuilderActionPropsCreateModelState
    {
        /// <summary>
        /// A plain bool, so an absent key yields false.
        /// </summary>
        [JsonProperty("updateUrl")]
        public bool UpdateUrl { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderParameterValueSourceModelState : AppBuilderParameterValueSource<AppBuilderParameterValueSourceModelState, AppBuilderParameterValueSourcePropsModelState>
    {
        public override string AppBuilderTypeName { get { return "AppBuilder model state parameter value source"; } }
        public override string AppBuilderTypeNickName { get { return "SdAppModelStateParamValueSource"; } }
        public override string AppBuilderTypeDescription { get { return "Model state parameter value source"; } }

        /// <summary>
        /// Pinned the same way as the other sources: "modelState" is written regardless of the
        /// JSON.
        /// </summary>
        [JsonProperty("type")]
        public override string Type { get { return "modelState"; } set { } }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderParameterValueSourcePropsDataOutput
    {
        /// <summary>
        /// Uses the same two keys as the export props, and name again disallows an explicit null.
        /// </summary>
        [JsonProperty("sessionId")]
        public string SessionId { get; set; }

        [JsonProperty("name", Required = Required.DisallowNull)]
        public string Name { get; set; }
    }
}
