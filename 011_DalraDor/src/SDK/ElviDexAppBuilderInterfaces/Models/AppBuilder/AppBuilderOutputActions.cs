/*
 * Models output actions in JSON with the same pattern as the action models. An abstract base
 * carries a "props" payload and a Create method that parses JSON into T. A generic subclass keeps
 * props as a JObject with a free "type". A set-parameter-value subclass has props that pair an
 * output name with a parameter name under the fixed type "setParameterValue".
 */
using System;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;

namespace DalraDor.Models.AppBuilder
{
    /// <summary>
    /// The output action defined by the AppBuilder
    /// </summary>
    /// <typeparam name="T">The returned type of the Create method</typeparam>
    /// <typeparam name="Tprops">The type of the action properties</typeparam>
    [JsonObject(MemberSerialization.OptIn)]
    public abstract class AppBuilderOutputAction<T, Tprops> : AppBuilderObject<T>, IAppBuilderOutputAction
    {
        /// <inheritdoc />
        public virtual string Type { get; set; }

        [JsonProperty("props", Required = Required.DisallowNull)]
        public Tprops Properties { get; set; }

        /// <inheritdoc />
        /// <remarks>
        /// Deserializes the object from a JSON string
        /// </remarks>
        public T Create(string json, out string message)
        {
            message = null;
            try
            {
                // A null result while message is still null means the JSON was the literal null
                // rather than a parse error.
                var res = JsonConvert.DeserializeObject<T>(json);
                return res;
            }
            catch (Exception e)
            {
                message = e.Message;
                return default(T);
            }
        }
    }

    /// <summary>
    /// A generic output action
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderOutputActionGeneric : AppBuilderOutputAction<AppBuilderOutputActionGeneric, JObject>
    {
        public override string AppBuilderTypeName { get { return "AppBuilder output action"; } }
        public override string AppBuilderTypeNickName { get { return "SdAppOutputAction"; } }
        public override string AppBuilderTypeDescription { get { return "Generic output action"; } }

        /// <summary>
        /// Only the generic class takes its type from the JSON, and it rejects an explicit null.
        /// </summary>
        [JsonProperty("type", Required = Required.DisallowNull)]
        public override string Type { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderOutputActionPropsSetParameterValue
    {
        /// <summary>
        /// Both keys are DisallowNull: they may be missing, but an explicit null makes
        /// deserialization fail, and with it Create.
        /// </summary>
        [JsonProperty("output", Required = Required.DisallowNull)]
        public string Output { get; set; }
        [JsonProperty("parameter", Required = Required.DisallowNull)]
        public string Parameter { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderOutputActionSetParameterValue : AppBuilderOutputAction<AppBuilderOutputActionSetParameterValue, AppBuilderOutputActionPropsSetParameterValue>
    {
        public override string AppBuilderTypeName { get { return "AppBuilder set parameter value output action"; } }
        public override string AppBuilderTypeNickName { get { return "SdAppSetParamValueOutputAction"; } }
        public override string AppBuilderTypeDescription { get { return "Set parameter value output action"; } }

        /// <summary>
        /// The getter and no-op setter pin the type, so JSON naming another type still deserializes
        /// here with this value.
        /// </summary>
        [JsonProperty("type")]
        public override string Type { get { return "setParameterValue"; } set { } }
    }
}
