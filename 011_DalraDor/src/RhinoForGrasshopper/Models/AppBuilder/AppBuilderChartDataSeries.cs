/*
 * Serializable chart series holding a name, a colour string and a list of doubles, written only
 * through its [JsonProperty] members. DisallowNull lets a key be absent, but an explicit JSON null
 * for name, color or values makes deserialization fail.
 */
#region Class AppBuilderChartDataSeries

using ElviDex.Newtonsoft.Json;
using System.Collections.Generic;

namespace DalraDor.Models.AppBuilder
{
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderChartDataSeries : AppBuilderObject<AppBuilderChartDataSeries>
    {
        #region Inherited

        public override string AppBuilderTypeName => "AppBuilder chart data series";
        public override string AppBuilderTypeNickName => "SdAppChartDataSeries";
        public override string AppBuilderTypeDescription => "Chart data series";

        #endregion

        #region Properties

        [JsonProperty("name", Required = Required.DisallowNull)]
        public string Name { get; set; }

        [JsonProperty("color", Required = Required.DisallowNull)]
        public string Color { get; set; }

        [JsonProperty("values", Required = Required.DisallowNull)]
        public List<double> Values { get; set; }

        #endregion
    }
}

#endregion // Class AppBuilderChartDataSeries
