#region Class AppBuilderWidgetPropsAccordion

using System.Collections.Generic;
using ElviDex.Newtonsoft.Json;

namespace DalraDor.Models.AppBuilder
{
    [System.Obsolete]
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderWidgetPropsAccordion
    {
        #region Properties

        /// <summary>
        /// Define all parameters to be displayed on this container.
        /// </summary>
        [JsonProperty("parameters")]
        public List<AppBuilderParameterRef> Parameters { get; set; }

        /// <summary>
        /// Define all exports to be displayed on this container.
        /// </summary>
        [JsonProperty("exports")]
        public List<AppBuilderExportRef> Exports { get; set; }

        /// <summary>
        /// DefaultGroupName, default value is "Parameters".
        /// </summary>
        [JsonProperty("defaultGroupName")]
        public string DefaultGroupName { get; set; }

        #endregion
    }
}

#endregion // Class AppBuilderWidgetPropsAccordion
