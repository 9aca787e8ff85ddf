/*
 * Props for the text widget: optional plain text and optional markdown, each serialized under its
 * own key.
 */
#region Class AppBuilderWidgetPropsText

using ElviDex.Newtonsoft.Json;

namespace DalraDor.Models.AppBuilder
{
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderWidgetPropsText
    {
        #region Properties

        [JsonProperty("text")]
        public string Text { get; set; }

        [JsonProperty("markdown")]
        public string Markdown { get; set; }

        #endregion
    }
}

#endregion // Class AppBuilderWidgetPropsText
