/*
 * Props for the image widget: an href, an optional export reference given by name and session id,
 * and anchor, target and alt strings. All of these are optional under opt-in serialization.
 */
#region Class AppBuilderWidgetPropsImage

using ElviDex.Newtonsoft.Json;

namespace DalraDor.Models.AppBuilder
{
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderWidgetPropsImage
    {
        #region Properties

        [JsonProperty("href")]
        public string Href { get; set; }

        [JsonProperty("export")]
        public AppBuilderWidgetPropsImageExportRef Export { get; set; }

        [JsonProperty("anchor")]
        public string Anchor { get; set; }

        [JsonProperty("target")]
        public string Target { get; set; }

        [JsonProperty("alt")]
        public string Alt { get; set; }

        #endregion
    }

    /// <summary>
    /// An export reference needs a name that is not JSON null; sessionId may be absent or null.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderWidgetPropsImageExportRef
    {
        [JsonProperty("name", Required = Required.DisallowNull)]
        public string Name { get; set; }

        [JsonProperty("sessionId")]
        public string SessionId { get; set; }
    }
}

#endregion // Class AppBuilderWidgetPropsImage
