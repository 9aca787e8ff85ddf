using System.Collections.Generic;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;

namespace DalraDor.Models.AppBuilder
{
    /// <summary>
    /// Represents an AppBuilder instance definition
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderInstanceDefinition : AppBuilderObject<AppBuilderInstanceDefinition>
    {
        /// <summary>
        /// As in AppBuilderApp, these overrides stay out of the JSON under opt-in serialization and
        /// have no setter. A deserialized instance definition therefore always reports these fixed
        /// values, whatever session, parameters or transformations its payload holds.
        /// </summary>
        public override string AppBuilderTypeName => "AppBuilder instance definition";
        public override string AppBuilderTypeNickName => "SdAppInstanceDef";
        public override string AppBuilderTypeDescription => "Definition of an instance of a ElviDex model";

        /// <summary>
        /// The <see cref="AppBuilderApp.SessionId"/> of the <see cref="AppBuilderApp"/> this instance is derived from
        /// </summary>
        [JsonProperty("sessionId", Required = Required.Always)]
        public string SessionId { get; set; }

        /// <summary>
        /// The name of the instance
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Values of the parameters. Uses internal names as keys.
        /// </summary>
        [JsonProperty("parameterValues")]
        public Dictionary<string, JToken> ParameterValues { get; set; }

        /// <summary>
        /// Transformation matrices of the instances
        /// </summary>
        [JsonProperty("transformations")]
        public float[][] Transformations { get; set; }

        /// <summary>
        /// Output actions defined for this instances
        /// </summary>
        [JsonProperty("outputActions")]
        public List<AppBuilderOutputActionGeneric> OutputActions { get; set; }
    }
}
