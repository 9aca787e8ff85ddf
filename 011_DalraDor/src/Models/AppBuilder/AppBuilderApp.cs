using System.Collections.Generic;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;

namespace DalraDor.Models.AppBuilder
{
    /// <summary>
    /// Represents an AppBuilder App
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderApp : AppBuilderObject<AppBuilderApp>
    {
        /// <summary>
        /// These type descriptors carry no JsonProperty attribute, so under opt-in member
        /// serialization they are never written to or read from the JSON. Each returns a fixed
        /// string per class, shared by every instance whatever its contents.
        /// </summary>
        public override string AppBuilderTypeName => "AppBuilder app";
        /// <summary>
        /// This differs from the instance definition's "SdAppInstanceDef", so the two classes built
        /// on the same generic base report distinct nicknames.
        /// </summary>
        public override string AppBuilderTypeNickName => "SdApp";
        public override string AppBuilderTypeDescription => "An AppBuilder application";

        /// <summary>
        /// Schema version of this App
        /// </summary>
        [JsonProperty("version")]
        public string Name => "1.0";

        /// <summary>
        /// Parameters exposed in the parent component
        /// </summary>
        [JsonProperty("parameters")]
        public List<AppBuilderParameterDefinition> Parameters { get; set; }

        /// <summary>
        /// Session ID of the ElviDex model. This is needed for onboarding the model in <see cref="AppBuilderInstanceDefinition"/>.
        /// </summary>
        [JsonProperty("sessionId")]
        public string SessionId { get; set; }
        
        /// <summary>
        /// Containers of the exposed ElviDex models
        /// </summary>
        [JsonProperty("containers", Required = Required.Always)]
        public List<AppBuilderContainer> Containers { get; set; }

        /// <summary>
        /// Instance definitione of child ElviDex models
        /// </summary>
        [JsonProperty("instances")]
        public List<AppBuilderInstanceDefinition> Instances { get; set; }
    }

    /// <summary>
    /// Represents an export inside an <see cref="AppBuilderContainer"/>
    /// </summary>
    public class AppBuilderContainerExport
    {
        /// <summary>
        /// Name of the export
        /// </summary>
        [JsonProperty("name", Required = Required.Always)]
        public string Name { get; set; }

        /// <summary>
        /// Position of this export within the Parent container
        /// </summary>
        [JsonProperty("position")]
        public int Position { get; set; }
    }
}
