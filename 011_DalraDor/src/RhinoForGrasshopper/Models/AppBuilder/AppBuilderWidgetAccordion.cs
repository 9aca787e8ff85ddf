/*
 * Obsolete widget model whose type is fixed to "accordion" and whose props list parameter and
 * export references.
 */
#region Class AppBuilderWidgetAccordion

using ElviDex.Newtonsoft.Json;

namespace DalraDor.Models.AppBuilder
{
    [System.Obsolete]
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderWidgetAccordion : AppBuilderWidget<AppBuilderWidgetAccordion, AppBuilderWidgetPropsAccordion >,
        IAppBuilderObject<AppBuilderWidgetAccordion>
    {
        #region Inherited

        public override string AppBuilderTypeName => "AppBuilder parameter widget";
        public override string AppBuilderTypeNickName => "SdAppWidgetParameter";
        public override string AppBuilderTypeDescription => "Widget displaying parameters and exports";

        #endregion

        #region Properties

        /// <summary>
        /// The getter always returns "accordion" and the setter discards its input. So a different
        /// type in incoming JSON is ignored, and output always writes "accordion".
        /// </summary>
        [JsonProperty("type")]
        public override string Type
        {
            get => "accordion";
            set { }
        }

        #endregion
    }
}

#endregion // Class AppBuilderWidgetAccordion
