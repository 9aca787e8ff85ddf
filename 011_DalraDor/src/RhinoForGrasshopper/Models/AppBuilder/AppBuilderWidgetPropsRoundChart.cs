/*
 * Round chart props: an optional name, a style, labels and legend flags, and a data list of named
 * values that must not be JSON null.
 */
#region AppBuilderWidgetPropsRoundChart

using ElviDex.Newtonsoft.Json;
using System.Collections.Generic;

namespace DalraDor.Models.AppBuilder
{
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderWidgetPropsRoundChart
    {
        #region Properties

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("style")]
        public AppBuilderRoundChartStyleTypeEnum? Style { get; set; }

        [JsonProperty("labels")]
        public bool? Labels { get; set; }

        [JsonProperty("legend")]
        public bool? Legend { get; set; }

        [JsonProperty("data", Required = Required.DisallowNull)]
        public List<AppBuilderRoundChartData> Data { get; set; }

        #endregion
    }

    /// <summary>
    /// Each data point has a name that cannot be null, an optional colour and a numeric value.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderRoundChartData : AppBuilderObject<AppBuilderRoundChartData>
    {
        #region Inherited

        public override string AppBuilderTypeName => "AppBuilder round chart data";

        public override string AppBuilderTypeNickName => "SdAppRoundChartData";

        public override string AppBuilderTypeDescription => "Round chart data";

        #endregion

        #region Properties

        [JsonProperty("name", Required = Required.DisallowNull)]
        public string Name { get; set; }

        /// <summary>
        /// Required.Default lets color be either missing or null.
        /// </summary>
        [JsonProperty("color", Required = Required.Default)]
        public string Color { get; set; }

        /// <summary>
        /// Value is a non-nullable double, so the JSON {"name":"A"} gives Value 0 and Color null.
        /// An explicit "value": null fails instead.
        /// </summary>
        [JsonProperty("value", Required = Required.DisallowNull)]
        public double Value { get; set; }

        #endregion
    }
}

#endregion // AppBuilderWidgetPropsRoundChart
