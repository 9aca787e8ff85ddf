/*
 * Defines parameter settings classes on top of AppBuilderParamSettings. The generic class only
 * names itself. The value-list class adds a list type, a search flag, a limit and per-item data
 * keyed by string. Each item-data entry is its own AppBuilderObject with display fields and a
 * nullable hidden flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ElviDex.Newtonsoft.Json;

namespace DalraDor.Models.AppBuilder
{
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderParamSettingsGeneric : AppBuilderParamSettings<AppBuilderParamSettingsGeneric>
    {
        public override string AppBuilderTypeName { get { return "AppBuilder Parameter Settings"; } }
        public override string AppBuilderTypeNickName { get { return "SdAppParameterSettings"; } }
        public override string AppBuilderTypeDescription { get { return "Generic settings for parameters"; } }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderParamSettingsValueListSettings : AppBuilderParamSettings<AppBuilderParamSettingsValueListSettings>
    {
        public override string AppBuilderTypeName { get { return "AppBuilder Value List Settings"; } }
        public override string AppBuilderTypeNickName { get { return "S"; } }
        public override string AppBuilderTypeDescription { get { return "Settings for value list parameters"; } }

        /// <summary>
        /// Populate fills in Unknown when "type" is absent, so the property does not fall back to
        /// the enum's numeric default. It does not stop the value from being written on
        /// serialization.
        /// </summary>
        [JsonProperty("type", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(AppBuilderValueListType.Unknown)]
        public AppBuilderValueListType Type { get; set; }

        [JsonProperty("searchable")]
        public bool? Searchable { get; set; }

        /// <summary>
        /// Nullable, so an absent limit stays null instead of 0.
        /// </summary>
        [JsonProperty("limit")]
        public int? Limit { get; set; }

        /// <summary>
        /// Stays null, not empty, when the key is missing from the JSON.
        /// </summary>
        [JsonProperty("itemData")]
        public Dictionary<string, AppBuilderParamSettingsValueListItemData> ItemData {get;set;}
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderParamSettingsValueListItemData : AppBuilderObject<AppBuilderParamSettingsValueListItemData>
    {
        public override string AppBuilderTypeName { get { return "AppBuilder Value List Item Data"; } }
        public override string AppBuilderTypeNickName { get { return "SdAppVLItemData"; } }
        public override string AppBuilderTypeDescription { get { return "Item data for value list parameters"; } }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("displayname")]
        public string DisplayName { get; set; }

        [JsonProperty("tooltip")]
        public string Tooltip { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("imageUrl")]
        public string ImageUrl { get; set; }

        [JsonProperty("color")]
        public string Color { get; set; }

        /// <summary>
        /// Nullable like the control override flag, so absence stays distinguishable from false.
        /// </summary>
        [JsonProperty("hidden")]
        public bool? Hidden { get; set; }
    }
}
