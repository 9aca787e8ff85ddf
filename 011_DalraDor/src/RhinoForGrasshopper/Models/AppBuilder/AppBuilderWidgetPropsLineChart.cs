/*
 * Line chart props: the shared series chart members plus an optional style enum, which stays null
 * when the key is missing.
 */
#region Class AppBuilderWidgetPropsLineChart

using ElviDex.Newtonsoft.Json;

namespace DalraDor.Models.AppBuilder
{
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderWidgetPropsLineChart : AppBuilderWidgetPropsSeriesChart<AppBuilderWidgetPropsLineChart>
    {
        #region Properties

        [JsonProperty("style")]
        public AppBuilderLineChartStyleEnum? Style { get; set; }

        #endregion
    }
}

#endregion // Class AppBuilderWidgetPropsLineChart
