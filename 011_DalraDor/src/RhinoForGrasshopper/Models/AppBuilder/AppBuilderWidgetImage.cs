/*
 * Widget model for an image, with its type fixed to "image" and its props of type
 * AppBuilderWidgetPropsImage.
 */
#region Class AppBuilderWidgetImage

using ElviDex.Newtonsoft.Json;

namespace DalraDor.Models.AppBuilder
{
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderWidgetImage : AppBuilderWidget<AppBuilderWidgetImage, AppBuilderWidgetPropsImage>,
        IAppBuilderObject<AppBuilderWidgetImage>
    {
        #region Inherited

        public override string AppBuilderTypeName => "AppBuilder image widget";
        public override string AppBuilderTypeNickName => "SdAppWidgetImage";
        public override string AppBuilderTypeDescription => "Widget displaying an image";

        #endregion

        #region Properties

        /// <summary>
        /// The empty setter discards any type read from JSON, so this widget always serializes as
        /// "image".
        /// </summary>
        [JsonProperty("type")]
        public override string Type
        {
            get => "image";
            set { }
        }

        #endregion
    }
}

#endregion // Class AppBuilderWidgetImage
