/*
 * Serializable tab model with a name that must not be null, an optional icon and tooltip, and a
 * list of widgets. Only [JsonProperty] members are read or written.
 */
#region Class AppBuilderTab

using ElviDex.Newtonsoft.Json;
using System.Collections.Generic;

namespace DalraDor.Models.AppBuilder
{
    /// <summary>
    /// Widgets are held as AppBuilderWidgetGeneric, whose props stay a raw JObject, so one tab can
    /// carry any widget type. A JSON null for name or widgets fails deserialization, while missing
    /// keys are allowed.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderTab : AppBuilderObject<AppBuilderTab>
    {
        #region Inherited

        public override string AppBuilderTypeName => "AppBuilder Tab";
        public override string AppBuilderTypeNickName => "T";
        public override string AppBuilderTypeDescription => "Tab displayed in a container";

        #endregion

        #region Properties

        /// <summary>
        /// Name of the tab
        /// </summary>
        [JsonProperty("name", Required = Required.DisallowNull)]
        public string Name { get; set; }

        /// <summary>
        /// Icon of the tab
        /// </summary>
        [JsonProperty("icon")]
        public string Icon { get; set; }

        /// <summary>
        /// Tooltip of the tab
        /// </summary>
        [JsonProperty("tooltip")]
        public string Tooltip { get; set; }

        /// <summary>
        /// Widgets configuration
        /// </summary>
        [JsonProperty("widgets", Required = Required.DisallowNull)]
        public List<AppBuilderWidgetGeneric> Widgets { get; set; }

        #endregion
    }
}

#endregion // Class AppBuilderTab
