/*
 * Abstract base for series chart props: an optional name, plus plot settings and a data set that
 * must not be JSON null. Only [JsonProperty] members are serialized.
 */
#region Class AppBuilderWidgetPropsSeriesChart

using ElviDex.Newtonsoft.Json;

namespace DalraDor.Models.AppBuilder
{
    [JsonObject(MemberSerialization.OptIn)]
    public abstract class AppBuilderWidgetPropsSeriesChart<T>
    {
        #region Properties

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("plotSettings", Required = Required.DisallowNull)]
        public AppBuilderChartPlotSettings PlotSettings { get; set; }

        [JsonProperty("data", Required = Required.DisallowNull)]
        public AppBuilderChartDataSet Data { get; set; }

        #endregion
    }
}

#endregion // Class AppBuilderWidgetPropsSeriesChart
