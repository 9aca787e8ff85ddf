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
        public override string AppBuilderTypeName => "AppBuilder app";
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
    /// Represents a container to be rendered
    /// </summary>
    public class AppBuilderContainer
    {
        /// <summary>
        /// Container type
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// Direction of alignment of this container
        /// </summary>
        [JsonProperty("align")]
        public string Align { get; set; }

        /// <summary>
        /// Indicates if this container can be resized by the end-user
        /// </summary>
        [JsonProperty("isResizable")]
        public bool? IsResizable { get; set; }

        /// <summary>
        /// The ordered list of controls in this container
        /// </summary>
        [JsonProperty("controls")]
        public List<AppBuilderControlGeneric> Controls { get; set; }

        /// <summary>
        /// The (sorted) list of ElviDex exports inside this container
        /// </summary>
        [JsonProperty("exports")]
        public List<AppBuilderContainerExport> Exports { get; set; }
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
