/*
 * Widget model that leaves both type and props open. Props stay a JObject, so any widget's
 * settings pass through unchanged.
 */
#region Class AppBuilderWidgetGeneric

using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;

namespace DalraDor.Models.AppBuilder
{
    /// <summary>
    /// Generic App Builder widget implementation.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderWidgetGeneric : AppBuilderWidget<AppBuilderWidgetGeneric, JObject>,
        IAppBuilderObject<AppBuilderWidgetGeneric>
    {
        #region Inherited

        public override string AppBuilderTypeName => "AppBuilder Widget";
        public override string AppBuilderTypeNickName => "W";
        public override string AppBuilderTypeDescription => "Generic widget";

        #endregion

        #region Properties

        /// <summary>
        /// Unlike the fixed-type widgets, this type is read from JSON and stored. A JSON null here
        /// fails deserialization.
        /// </summary>
        [JsonProperty("type", Required = Required.DisallowNull)]
        public override string Type { get; set; }

        #endregion
    }
}

#endregion // Class AppBuilderWidgetGeneric
