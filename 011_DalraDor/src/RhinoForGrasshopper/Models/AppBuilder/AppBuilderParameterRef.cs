#region Class AppBuilderParameterRef

using System;
using ElviDex.Newtonsoft.Json;

namespace DalraDor.Models.AppBuilder
{
    [Obsolete("Superseded by parameter control")]
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderParameterRef : AppBuilderObject<AppBuilderParameterRef>
    {
        #region Inherited

        public override string AppBuilderTypeName => "AppBuilder parameter reference";
        public override string AppBuilderTypeNickName => "SdAppParam";
        public override string AppBuilderTypeDescription => "Reference to a parameter";

        #endregion

        #region Properties

        /// <summary>
        /// Name of the parameter
        /// </summary>
        [JsonProperty("name", Required = Required.DisallowNull)]
        public string Name { get; set; }

        /// <summary>
        /// SessionId of the parameter to display
        /// </summary>
        [JsonProperty("sessionId")]
        public string SessionId { get; set; }

        /// <summary>
        /// Disable parameter if dirty.
        /// Default setting is true. (no support for false right now)
        /// </summary>
        [JsonProperty("disableIfDirty")]
        public bool? DisableIfDirty { get; set; }

        /// <summary>
        /// Accept/reject mode.
        /// Default setting is false.
        /// </summary>
        [JsonProperty("acceptRejectMode")]
        public bool? AcceptRejectMode { get; set; }

        /// <summary>
        /// Overrides for this parameter reference. These override parameter settings defined on the backend.
        /// </summary>
        [JsonProperty("overrides")]
        public AppBuilderParameterRefOverrides Overrides { get; set; }
        public bool IsExportReference { get; set; }
        public AppBuilderExportRef ToExportRef()
        {
            if (!IsExportReference)
                throw new ArgumentOutOfRangeException("Not an export reference");
            return new AppBuilderExportRef
            {
                Name = Name,
                SessionId = SessionId,
                Overrides = Overrides,
            };
        }

        public void ReOrder(int order)
        {
            if (Overrides == null)
                Overrides = new AppBuilderParameterRefOverrides();
            Overrides.Order = order;
        }
        #endregion
    }

    [Obsolete]
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderParameterRefOverrides
    {
        /// <summary>
        /// Display name of the parameter in the widget
        /// </summary>
        [JsonProperty("displayname")]
        public string DisplayName { get; set; }

        /// <summary>
        /// Group of the parameter in the widget
        /// </summary>
        [JsonProperty("group")]
        public AppBuilderParameterRefOverridesGroup Group { get; set; }

        /// <summary>
        /// Hide or show the parameter. Default setting is false.
        /// </summary>
        [JsonProperty("hidden")]
        public bool? Hidden { get; set; }

        /// <summary>
        /// Control the order of parameters in the widget.
        /// </summary>
        [JsonProperty("order")]
        public int? Order { get; set; }

        /// <summary>
        /// Override parameter tooltip
        /// </summary>
        [JsonProperty("tooltip")]
        public string Tooltip { get; set; }
        /// <summary>
        /// Override settings defined on the backend.
        /// </summary>
        [JsonProperty("settings")]
        public AppBuilderParamSettingsGeneric Settings { get; set; }

        /// <summary>
        /// Override step for numeric up-down of NumberSlider parameters
        /// </summary>
        [JsonProperty("step")]
        public double? Step { get; set; }

        public AppBuilderParameterRefOverrides Clone()
        {
            return new AppBuilderParameterRefOverrides
            {
                DisplayName = DisplayName,
                Group = Group != null ? Group.Clone() : null,
                Hidden = Hidden,
                Order = Order,
                Tooltip = Tooltip,
                Settings = Settings,
                Step = Step,
            };
        }
    }

    [Obsolete]
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderParameterRefOverridesGroup
    {
        /// <summary>
        /// The id will be used to group. Two parameters with the same id will land in same group.
        /// </summary>
        [JsonProperty("id", Required = Required.DisallowNull)]
        public string Id { get; set; }

        /// <summary>
        /// The name of the group
        /// </summary>
        [JsonProperty("name", Required = Required.DisallowNull)]
        public string Name { get; set; }

        public AppBuilderParameterRefOverridesGroup Clone()
        {
            return new AppBuilderParameterRefOverridesGroup
            {
                Id = Id,
                Name = Name,
            };
        }
    }
}

#endregion // Class AppBuilderParameterRef
