/*
 * Widget model for text, with its type fixed to "text" and its props of type
 * AppBuilderWidgetPropsText.
 */
#region Class AppBuilderWidgetText

using ElviDex.Newtonsoft.Json;

namespace DalraDor.Models.AppBuilder
{
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderWidgetText : AppBuilderWidget<AppBuilderWidgetText, AppBuilderWidgetPropsText>,
        IAppBuilderObject<AppBuilderWidgetText>
    {
        #region Inherited

        public override string AppBuilderTypeName => "AppBuilder text widget";
        public override string AppBuilderTypeNickName => "SdAppWidgetText";
        public override string AppBuilderTypeDescription => "Widget displaying text";

        #endregion

        #region Properties

        /// <summary>
        /// The empty setter discards any type read from JSON, so this widget always writes "text".
        /// </summary>
        [JsonProperty("type")]
        public override string Type
        {
            get => "text";
            set { }
        }

        #endregion
    }
}

#endregion // Class AppBuilderWidgetText
