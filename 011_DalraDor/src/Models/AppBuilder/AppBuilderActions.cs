/*
 * Defines the JSON models for app builder actions: a legacy and a current class for each kind of
 * action, plus the property classes each action carries. Every action class passes itself and its
 * props class to the generic AppBuilderAction base. Each one fixes its "type" with a getter that
 * returns a constant and a setter that discards input, so reading JSON never changes it and
 * writing JSON always emits it. Because MemberSerialization.OptIn is set, only members marked with
 * JsonProperty take part in JSON. AppBuilderActionPropsSetParameterValue is shared with the export
 * control props.
 */
using System.Collections.Generic;
using ElviDex.Newtonsoft.Json;

namespace DalraDor.Models.AppBuilder
{
    /// <summary>
    /// Action for adding an item to the cart. Deprecated.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderLegacyActionAddToCart : AppBuilderAction<AppBuilderLegacyActionAddToCart, AppBuilderLegacyActionPropsAddToCart>, IAppBuilderObject<AppBuilderLegacyActionAddToCart>, IAppBuilderObjectUntyped, IAppBuilderAction
    {
        /// <summary>
        /// The name, nickname and description are fixed strings. The legacy and current add-to-cart
        /// classes share the nickname SdAppAddToCartAction and differ only in name and description,
        /// so the nickname cannot tell them apart.
        /// </summary>
        public override string AppBuilderTypeName => "AppBuilder add to cart action (legacy)";
        public override string AppBuilderTypeNickName => "SdAppAddToCartAction";
        public override string AppBuilderTypeDescription => "Action for adding an item to the cart (legacy)";

        /// <summary>
        /// The getter returns the constant "addToCart" and the empty setter drops any incoming
        /// value, so a JSON "type" of anything else still reads back as "addToCart". The current
        /// class below emits the same string, so this value alone does not mark an action as
        /// legacy.
        /// </summary>
        [JsonProperty("type")]
        public override string Type { get => "addToCart"; set { } }
    }
    /// <summary>
    /// Action for adding an item to the cart
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderActionAddToCart : AppBuilderAction<AppBuilderActionAddToCart, AppBuilderActionPropsAddToCart>, IAppBuilderObject<AppBuilderActionAddToCart>, IAppBuilderObjectUntyped, IAppBuilderAction
    {
        public override string AppBuilderTypeName => "AppBuilder add to cart action";
        public override string AppBuilderTypeNickName => "SdAppAddToCartAction";
        public override string AppBuilderTypeDescription => "Action for adding an item to the cart";

        /// <summary>
        /// Same "addToCart" constant as the legacy class, so this field gives no way to choose
        /// between the two classes.
        /// </summary>
        [JsonProperty("type")]
        public override string Type { get => "addToCart"; set { } }
    }

    /// <summary>
    /// Action for closing the configurator. Deprecated.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderLegacyActionCloseConfigurator : AppBuilderAction<AppBuilderLegacyActionCloseConfigurator, AppBuilderLegacyActionPropsCloseConfigurator>, IAppBuilderObject<AppBuilderLegacyActionCloseConfigurator>, IAppBuilderObjectUntyped, IAppBuilderAction
    {
        public override string AppBuilderTypeName => "AppBuilder close configurator action (legacy)";
        public override string AppBuilderTypeNickName => "SdAppCloseConfiguratorAction";
        public override string AppBuilderTypeDescription => "Action for closing the configurator (legacy)";

        /// <summary>
        /// Constant "closeConfigurator"; the empty setter ignores whatever the JSON holds, as for
        /// every action type in this file.
        /// </summary>
        [JsonProperty("type")]
        public override string Type { get => "closeConfigurator"; set { } }
    }
    /// <summary>
    /// Action for closing the configurator
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderActionCloseConfigurator : AppBuilderAction<AppBuilderActionCloseConfigurator, AppBuilderActionPropsCloseConfigurator>, IAppBuilderObject<AppBuilderActionCloseConfigurator>, IAppBuilderObjectUntyped, IAppBuilderAction
    {
        public override string AppBuilderTypeName => "AppBuilder close configurator action";
        public override string AppBuilderTypeNickName => "SdAppCloseConfiguratorAction";
        public override string AppBuilderTypeDescription => "Action for closing the configurator";

        [JsonProperty("type")]
        public override string Type { get => "closeConfigurator"; set { } }
    }

    /// <summary>
    /// Action for setting the browser location. Deprecated.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderLegacyActionSetBrowserLocation : AppBuilderAction<AppBuilderLegacyActionSetBrowserLocation, AppBuilderLegacyActionPropsSetBrowserLocation>, IAppBuilderObject<AppBuilderLegacyActionSetBrowserLocation>, IAppBuilderObjectUntyped, IAppBuilderAction
    {
        public override string AppBuilderTypeName => "AppBuilder set browser location action (legacy)";
        public override string AppBuilderTypeNickName => "SdAppSetBrowserLocationAction";
        public override string AppBuilderTypeDescription => "Action for setting the browser location (legacy)";

        /// <summary>
        /// Constant "setBrowserLocation", shared with the current class below.
        /// </summary>
        [JsonProperty("type")]
        public override string Type { get => "setBrowserLocation"; set { } }
    }
    /// <summary>
    /// Action for setting the browser location
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderActionSetBrowserLocation : AppBuilderAction<AppBuilderActionSetBrowserLocation, AppBuilderActionPropsSetBrowserLocation>, IAppBuilderObject<AppBuilderActionSetBrowserLocation>, IAppBuilderObjectUntyped, IAppBuilderAction
    {
        public override string AppBuilderTypeName => "AppBuilder set browser location action";
        public override string AppBuilderTypeNickName => "SdAppSetBrowserLocationAction";
        public override string AppBuilderTypeDescription => "Action for setting the browser location";

        [JsonProperty("type")]
        public override string Type { get => "setBrowserLocation"; set { } }
    }

    /// <summary>
    /// Action for setting a parameter value. Deprecated.
    /// </summary>
    [System.Obsolete]
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderLegacyActionSetParameterValue : AppBuilderAction<AppBuilderLegacyActionSetParameterValue, AppBuilderLegacyActionPropsSetParameterValue>, IAppBuilderObject<AppBuilderLegacyActionSetParameterValue>, IAppBuilderObjectUntyped, IAppBuilderAction
    {
        /// <summary>
        /// The class is marked System.Obsolete, so any use of it draws a compiler warning. Its
        /// nickname and type lack the trailing s used by the current set-parameter-values class.
        /// </summary>
        public override string AppBuilderTypeName => "AppBuilder set parameter value action (legacy)";
        public override string AppBuilderTypeNickName => "SdAppSetParameterValueAction";
        public override string AppBuilderTypeDescription => "Action for setting a parameter value (legacy)";

        /// <summary>
        /// Singular "setParameterValue", unlike the other pairs, so the legacy and current
        /// parameter actions do carry different type strings.
        /// </summary>
        [JsonProperty("type")]
        public override string Type { get => "setParameterValue"; set { } }
    }
    /// <summary>
    /// Action for setting parameter values
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderActionSetParameterValues : AppBuilderAction<AppBuilderActionSetParameterValues, AppBuilderActionPropsSetParameterValues>, IAppBuilderObject<AppBuilderActionSetParameterValues>, IAppBuilderObjectUntyped, IAppBuilderAction
    {
        public override string AppBuilderTypeName => "AppBuilder set parameter values action";
        public override string AppBuilderTypeNickName => "SdAppSetParameterValuesAction";
        public override string AppBuilderTypeDescription => "Action for setting parameter values";

        /// <summary>
        /// Plural "setParameterValues"; its props hold a list of parameter values rather than a
        /// single parameter and value.
        /// </summary>
        [JsonProperty("type")]
        public override string Type { get => "setParameterValues"; set { } }
    }

    #region Props
    
    /// <summary>
    /// Properties for <see cref="AppBuilderLegacyActionAddToCart"/>. Deprecated.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderLegacyActionPropsAddToCart : AppBuilderLegacyActionPropsCreateModelState
    {
        /// <summary>
        /// These props derive from AppBuilderLegacyActionPropsCreateModelState, while the current
        /// props derive from AppBuilderActionPropsCreateModelState; the four fields below are
        /// otherwise the same in both.
        /// </summary>
        [JsonProperty("productId")]
        public string ProductId { get; set; }

        /// <summary>
        /// Nullable, so a JSON object without "quantity" leaves null rather than 0; the same holds
        /// for price.
        /// </summary>
        [JsonProperty("quantity")]
        public int? Quantity { get; set; }

        [JsonProperty("price")]
        public double? Price { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }
    }
    /// <summary>
    /// Properties for <see cref="AppBuilderActionAddToCart"/>
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderActionPropsAddToCart : AppBuilderActionPropsCreateModelState
    {
        /// <summary>
        /// No field here is marked required, so every one may be absent from the JSON and stay
        /// null.
        /// </summary>
        [JsonProperty("productId")]
        public string ProductId { get; set; }

        [JsonProperty("quantity")]
        public int? Quantity { get; set; }

        [JsonProperty("price")]
        public double? Price { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }
    }

    /// <summary>
    /// Properties for <see cref="AppBuilderLegacyActionCloseConfigurator"/>. Deprecated.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderLegacyActionPropsCloseConfigurator : AppBuilderActionPropsCommon
    {
    }
    /// <summary>
    /// Properties for <see cref="AppBuilderActionCloseConfigurator"/>
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderActionPropsCloseConfigurator
    {
    }

    /// <summary>
    /// Properties for <see cref="AppBuilderLegacyActionSetBrowserLocation"/>. Deprecated.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderLegacyActionPropsSetBrowserLocation : AppBuilderActionPropsCommon
    {
        /// <summary>
        /// The legacy props extend AppBuilderActionPropsCommon; the current props class below has
        /// the same five fields but no base class.
        /// </summary>
        [JsonProperty("href")]
        public string Href { get; set; }

        /// <summary>
        /// Pathname, search and hash are separate strings beside href; nothing in this class
        /// combines or checks them.
        /// </summary>
        [JsonProperty("pathname")]
        public string Pathname { get; set; }

        [JsonProperty("search")]
        public string Search { get; set; }

        [JsonProperty("hash")]
        public string Hash { get; set; }

        /// <summary>
        /// Nullable enum, so a missing "target" stays null rather than taking the enum's default
        /// value.
        /// </summary>
        [JsonProperty("target")]
        public AppBuilderOpenBrowserTargetEnum? Target { get; set; }
    }
    /// <summary>
    /// Properties for <see cref="AppBuilderActionSetBrowserLocation"/>
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderActionPropsSetBrowserLocation
    {
        /// <summary>
        /// Same fields as the legacy props, but without AppBuilderActionPropsCommon as base, so
        /// none of that class's members belong to this JSON.
        /// </summary>
        [JsonProperty("href")]
        public string Href { get; set; }

        [JsonProperty("pathname")]
        public string Pathname { get; set; }

        [JsonProperty("search")]
        public string Search { get; set; }

        [JsonProperty("hash")]
        public string Hash { get; set; }

        [JsonProperty("target")]
        public AppBuilderOpenBrowserTargetEnum? Target { get; set; }
    }

    /// <summary>
    /// Properties for <see cref="AppBuilderLegacyActionSetParameterValue"/>. Deprecated.
    /// </summary>
    [System.Obsolete]
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderLegacyActionPropsSetParameterValue : AppBuilderActionPropsCommon
    {
        /// <summary>
        /// One parameter reference and one string value per action; the current form carries a list
        /// of such entries instead.
        /// </summary>
        [JsonProperty("parameter")]
        public AppBuilderActionParameterRef Parameter { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }
    }
    /// <summary>
    /// Properties for <see cref="AppBuilderActionSetParameterValues"/>
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderActionPropsSetParameterValues
    {
        /// <summary>
        /// Nothing requires this list, so it stays null when "parameterValues" is absent. Each
        /// entry is a full AppBuilderActionPropsSetParameterValue, which may also carry a source.
        /// </summary>
        [JsonProperty("parameterValues")]
        public List<AppBuilderActionPropsSetParameterValue> ParameterValues { get; set; }
    }

    /// <summary>
    /// Properties for parameter values. Used inside <see cref="AppBuilderActionPropsSetParameterValues"/>.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AppBuilderActionPropsSetParameterValue : AppBuilderObject<AppBuilderActionPropsSetParameterValue>
    {
        /// <summary>
        /// Unlike the other props classes, this one derives from AppBuilderObject and has its own
        /// type name and nickname. It is also used as a list element in the export control props.
        /// </summary>
        public override string AppBuilderTypeName => "AppBuilder parameter value";
        public override string AppBuilderTypeNickName => "SdAppParamValue";
        public override string AppBuilderTypeDescription => "A parameter value object";

        [JsonProperty("parameter")]
        public AppBuilderActionParameterRef Parameter { get; set; }

        /// <summary>
        /// The value is held as a string; this class does no conversion for the parameter's kind.
        /// </summary>
        [JsonProperty("value")]
        public string Value { get; set; }

        /// <summary>
        /// Optional source object; neither value nor source is required, so either or both may be
        /// null.
        /// </summary>
        [JsonProperty("source")]
        public AppBuilderParameterValueSourceGeneric Source { get; set; }
    }
    #endregion

}
