/*
 * Defines control models that point at an output, an export or an action, plus a generic control
 * that keeps any type string and raw JSON props. The three typed controls fix their "type" with a
 * constant getter and a discarding setter, while the generic one reads "type" as a required value.
 * The props for each typed control demand a "name" or "definition" and leave the rest optional, so
 * a missing required key makes deserialization fail.
 */
using System.Collections.Generic;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;

namespace DalraDor.Models.AppBuilder
{
    /// <summary>
    /// Control for an output
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderControlOutputRef : AppBuilderControl<AppBuilderControlOutputRef, AppBuilderControlPropsOutputRef>, IAppBuilderObject<AppBuilderControlOutputRef>, IAppBuilderObjectUntyped, IAppBuilderControl
    {
        public override string AppBuilderTypeName => "AppBuilder output control";
        public override string AppBuilderTypeNickName => "SdAppOutputControl";
        public override string AppBuilderTypeDescription => "Control for an output";

        /// <summary>
        /// Always "output" on write; a different "type" in the JSON is silently dropped by the
        /// empty setter.
        /// </summary>
        [JsonProperty("type")]
        public override string Type { get => "output"; set { } }
    }

    /// <summary>
    /// Control for an export
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderControlExportRef : AppBuilderControl<AppBuilderControlExportRef, AppBuilderControlPropsExportRef>, IAppBuilderObject<AppBuilderControlExportRef>, IAppBuilderObjectUntyped, IAppBuilderControl
    {
        public override string AppBuilderTypeName => "AppBuilder export control";
        public override string AppBuilderTypeNickName => "SdAppExportControl";
        public override string AppBuilderTypeDescription => "Control for an export";

        [JsonProperty("type")]
        public override string Type { get => "export"; set { } }
    }

    /// <summary>
    /// Control for an action
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderControlActionRef : AppBuilderControl<AppBuilderControlActionRef, AppBuilderControlPropsActionRef>, IAppBuilderObject<AppBuilderControlActionRef>, IAppBuilderObjectUntyped, IAppBuilderControl
    {
        public override string AppBuilderTypeName => "AppBuilder action control";
        public override string AppBuilderTypeNickName => "SdAppActionControl";
        public override string AppBuilderTypeDescription => "Control for an action";

        [JsonProperty("type")]
        public override string Type { get => "action"; set { } }
    }

    /// <summary>
    /// Generic control object, where properties are given by a generic json object
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderControlGeneric : AppBuilderControl<AppBuilderControlGeneric, JObject>, IAppBuilderObject<AppBuilderControlGeneric>, IAppBuilderObjectUntyped
    {
        /// <summary>
        /// The generic control skips typed props: Tprops is JObject, so any props object is
        /// accepted as raw JSON without checking its fields.
        /// </summary>
        public override string AppBuilderTypeName => "AppBuilder control";
        public override string AppBuilderTypeNickName => "SdAppControl";
        public override string AppBuilderTypeDescription => "Generic control";

        /// <summary>
        /// Required.Always plus a real setter means the JSON must supply a non-null "type", and
        /// that string is kept as read. For example, a type of "output" stays "output" here and is
        /// not turned into an AppBuilderControlOutputRef.
        /// </summary>
        [JsonProperty("type", Required = Required.Always)]
        public override string Type { get; set; }
    }

    #region Props

    /// <summary>
    /// Properties for <see cref="AppBuilderControlOutputRef"/>.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderControlPropsOutputRef
    {
        /// <summary>
        /// Required.Always: a props object without "name", or with a null name, fails to
        /// deserialize, while sessionId and overrides may be absent.
        /// </summary>
        [JsonProperty("name", Required = Required.Always)]
        public string Name { get; set; }

        [JsonProperty("sessionId")]
        public string SessionId { get; set; }

        [JsonProperty("overrides")]
        public AppBuilderControlPropsOutputRefOverrides Overrides { get; set; }
    }

    /// <summary>
    /// Properties for <see cref="AppBuilderControlExportRef"/>
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderControlPropsExportRef
    {
        [JsonProperty("name", Required = Required.Always)]
        public string Name { get; set; }

        [JsonProperty("sessionId")]
        public string SessionId { get; set; }

        /// <summary>
        /// The export props mirror the output props but use their own overrides class and add a
        /// list of parameter values.
        /// </summary>
        [JsonProperty("overrides")]
        public AppBuilderControlPropsExportRefOverrides Overrides { get; set; }

        /// <summary>
        /// Optional parameter values to set
        /// </summary>
        [JsonProperty("parameterValues")]
        public List<AppBuilderActionPropsSetParameterValue> ParameterValues { get; set; }
    }

    /// <summary>
    /// Properties for <see cref="AppBuilderControlActionRef"/>
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderControlPropsActionRef : AppBuilderActionPropsCommon
    {
        /// <summary>
        /// Required.Always, so an action control without a "definition" object fails to
        /// deserialize; the base class adds the members of AppBuilderActionPropsCommon.
        /// </summary>
        [JsonProperty("definition", Required = Required.Always)]
        public AppBuilderActionGeneric Definition { get; set; }
    }

    /// <summary>
    /// Overrides for controls with references. Used inside <see cref="AppBuilderControlPropsOutputRef"/>.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderControlPropsOutputRefOverrides
    {
        [JsonProperty("displayname")]
        public string DisplayName { get; set; }

        /// <summary>
        /// Nullable, so null means the JSON gave no "hidden" key, which is distinct from an
        /// explicit false.
        /// </summary>
        [JsonProperty("hidden")]
        public bool? Hidden { get; set; }

        [JsonProperty("tooltip")]
        public string Tooltip { get; set; }
    }

    /// <summary>
    /// Overrides for controls with references. Used inside <see cref="AppBuilderControlPropsExportRef"/>.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderControlPropsExportRefOverrides
    {
        /// <summary>
        /// Same three fields as the output overrides, but a separate type, so a change to one class
        /// does not reach the other.
        /// </summary>
        [JsonProperty("displayname")]
        public string DisplayName { get; set; }

        [JsonProperty("hidden")]
        public bool? Hidden { get; set; }

        [JsonProperty("tooltip")]
        public string Tooltip { get; set; }
    }
    #endregion
}
