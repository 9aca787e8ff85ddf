/*
 * Models the JSON form of actions. An abstract generic base binds a "props" payload of type Tprops
 * to a result type T and parses JSON into T through Create, while concrete subclasses fix the
 * props type and the "type" string. The generic action keeps its props as a raw JObject and reads
 * "type" from the JSON. Both create-model-state actions hard-code "createModelState" and differ
 * only in their props classes. With opt-in serialization, only members carrying JsonProperty,
 * including the overridden Type, are read from or written to JSON.
 */
using System;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;

namespace DalraDor.Models.AppBuilder
{
    /// <summary>
    /// The action defined by the AppBuilder
    /// </summary>
    /// <typeparam name="T">The return type of the Create method</typeparam>
    /// <typeparam name="Tprops">The properties of the action.</typeparam>
    [JsonObject(MemberSerialization.OptIn)]
    public abstract class AppBuilderAction<T, Tprops> : AppBuilderObject<T>, IAppBuilderAction
    {
        /// <inheritdoc />
        public virtual string Type { get; set; }

        /// <summary>
        /// DisallowNull lets "props" be absent but makes an explicit null fail deserialization, and
        /// Create then reports that failure through its message.
        /// </summary>
        [JsonProperty("props", Required = Required.DisallowNull)]
        public Tprops Properties { get; set; }

        /// <inheritdoc />
        /// <remarks>
        /// Deserializes the object from a JSON string
        /// </remarks>
        public T Create(string json, out string message)
        {
            // Cleared first so that success leaves message null. A JSON literal null still yields
            // a null result with no message, so callers should check both.
            message = null;
            try
            {
                // Builds a fresh T from the text; the instance this runs on is neither read nor
                // filled.
                var res = JsonConvert.DeserializeObject<T>(json);
                return res;
            }
            catch (Exception e)
            {
                // Any failure, such as malformed text or a violated Required rule, becomes a
                // message plus default(T), which is null for these class types, instead of an
                // exception.
                message = e.Message;
                return default(T);
            }
        }
    }

    /// <summary>
    /// A generic action
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderActionGeneric : AppBuilderAction<AppBuilderActionGeneric, JObject>
    {
        public override string AppBuilderTypeName { get { return "AppBuilder action"; } }
        public override string AppBuilderTypeNickName { get { return "SdAppAction"; } }
        public override string AppBuilderTypeDescription { get { return "Generic action"; } }

        /// <summary>
        /// Unlike the fixed-type subclasses, this Type keeps whatever the JSON supplies, and
        /// DisallowNull rejects an explicit null.
        /// </summary>
        [JsonProperty("type", Required = Required.DisallowNull)]
        public override string Type { get; set; }
    }

    /// <summary>
    /// Props for the current create-model-state action: the legacy image fields sit beside two
    /// lists of parameter names to include or exclude.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderActionPropsCreateModelState
    {
        #region Start Legacy

        [JsonProperty("includeImage")]
        public bool? IncludeImage { get; set; }

        [JsonProperty("image")]
        public AppBuilderImageRef Image { get; set; }

        [JsonProperty("includeGltf")]
        public bool? IncludeGltf { get; set; }

        #endregion End Legacy


        [JsonProperty("parameterNamesToInclude")]
        public System.Collections.Generic.List<string> ParameterNamesToInclude { get; set; }

        [JsonProperty("parameterNamesToExclude")]
        public System.Collections.Generic.List<string> ParameterNamesToExclude { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderLegacyActionPropsCreateModelState : AppBuilderActionPropsCommon
    {
        [JsonProperty("includeImage")]
        public bool? IncludeImage { get; set; }

        [JsonProperty("image")]
        public AppBuilderImageRef Image { get; set; }

        [JsonProperty("includeGltf")]
        public bool? IncludeGltf { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderActionCreateModelState : AppBuilderAction<AppBuilderActionCreateModelState, AppBuilderActionPropsCreateModelState>
    {
        public override string AppBuilderTypeName { get { return "AppBuilder create model state action"; } }
        public override string AppBuilderTypeNickName { get { return "SdAppCreateModelStateAction"; } }
        public override string AppBuilderTypeDescription { get { return "Action for creating a model state"; } }

        /// <summary>
        /// The getter returns the fixed string and the empty setter discards incoming values. A
        /// differing "type" in the JSON is therefore ignored, and serialization writes
        /// createModelState.
        /// </summary>
        [JsonProperty("type")]
        public override string Type { get { return "createModelState"; } set { } }
    }

    /// <summary>
    /// Shares its type string and nickname with the class above. Only its props set it apart: they
    /// add label, icon and tooltip from AppBuilderActionPropsCommon and lack the parameter-name
    /// lists.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderLegacyActionCreateModelState : AppBuilderAction<AppBuilderLegacyActionCreateModelState, AppBuilderLegacyActionPropsCreateModelState>
    {
        public override string AppBuilderTypeName { get { return "AppBuilder create model state action (legacy)"; } }
        public override string AppBuilderTypeNickName { get { return "SdAppCreateModelStateAction"; } }
        public override string AppBuilderTypeDescription { get { return "Action for creating a model state (legacy)"; } }

        [JsonProperty("type")]
        public override string Type { get { return "createModelState"; } set { } }
    }
}
