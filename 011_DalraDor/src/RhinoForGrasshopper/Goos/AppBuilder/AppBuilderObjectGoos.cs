/*
 * Binds each App Builder model type to a Grasshopper goo. Each goo derives a thin class from
 * AppBuilderBaseGoo<T, Tself>, passing the model type and the goo class itself, so most classes
 * here add no members and rely on the base. Control goos go through AppBuilderControlBaseGoo. It
 * adds conversion into the generic action goo and the generic control goo by writing the held
 * control to JSON and rebuilding it as the generic type. One props goo narrows validity so that it
 * needs either a value or a source.
 */
using Grasshopper.Kernel.Types;
using DalraDor.Models.AppBuilder;
using GH_IO.Serialization;

namespace DalraDor.Goos.AppBuilder
{
    #region AppBuilderParamSettingsSliderMarkGoo

    public class AppBuilderParamSettingsSliderMarkGoo : AppBuilderBaseGoo<AppBuilderParamSettingsSliderMark,
        AppBuilderParamSettingsSliderMarkGoo>
    {
    }

    #endregion // AppBuilderParamSettingsSliderMarkGoo

    #region AppBuilderParamSettingsSliderSettingsGoo

    public class AppBuilderParamSettingsSliderSettingsGoo : AppBuilderBaseGoo<AppBuilderParamSettingsSliderSettings,
        AppBuilderParamSettingsSliderSettingsGoo>
    {
    }

    #endregion // AppBuilderParamSettingsSliderSettingsGoo

    #region AppBuilderContainerPropsGoo

    public class AppBuilderContainerPropsGoo : AppBuilderBaseGoo<AppBuilderContainerProps,
        AppBuilderContainerPropsGoo>
    {
    }

    #endregion // AppBuilderContainerPropsGoo

    #region AppBuilderContainerMobileFallbackGoo

    public class AppBuilderContainerMobileFallbackGoo : AppBuilderBaseGoo<AppBuilderContainerMobileFallback,
        AppBuilderContainerMobileFallbackGoo>
    {
    }

    #endregion // AppBuilderContainerMobileFallbackGoo

    #region AppBuilderScreenPointGoo

    public class AppBuilderScreenPointGoo : AppBuilderBaseGoo<AppBuilderScreenPoint,
        AppBuilderScreenPointGoo>
    {
    }

    #endregion // AppBuilderScreenPointGoo

    #region AppBuilderControlGoo

    public class AppBuilderControlParameterRefGoo : AppBuilderControlBaseGoo<AppBuilderControlParameterRef,
        AppBuilderControlParameterRefGoo>
    {

    }

    public class AppBuilderControlOutputRefGoo : AppBuilderControlBaseGoo<AppBuilderControlOutputRef,
        AppBuilderControlOutputRefGoo>
    {

    }

    public class AppBuilderControlExportRefGoo : AppBuilderControlBaseGoo<AppBuilderControlExportRef,
        AppBuilderControlExportRefGoo>
    {

    }

    /// <summary>
    /// The constraints let T be created through IAppBuilderObject&lt;T&gt; and exposed as
    /// IAppBuilderControl. Tself must be the concrete goo type with a parameterless constructor,
    /// which each control goo above supplies by naming itself.
    /// </summary>
    public class AppBuilderControlBaseGoo<T, Tself> : AppBuilderBaseGoo<T, Tself>, IAppBuilderControlBaseGoo
        where T : IAppBuilderObject<T>, IAppBuilderControl, new()
        where Tself : GH_Goo<T>, new()
    {
        /// <summary>
        /// Returns false, with target reset to default, when the goo is invalid or when V matches
        /// neither generic goo. It does not fall back to the base CastTo, so every other target
        /// type fails here.
        /// </summary>
        public override bool CastTo<V>(ref V target)
        {
            if (!IsValid)
            {
                target = default;
                return false;
            }

            // IsAssignableFrom is tested from V's side, so V takes this branch if it is
            // AppBuilderActionGenericGoo or any of its base types or interfaces. Because this
            // check comes first, asking for object or IGH_Goo yields an action generic goo, not a
            // control generic one.
            if (typeof(V).IsAssignableFrom(typeof(AppBuilderActionGenericGoo)))
            {
                var actionGeneric = new AppBuilderActionGeneric();
                string _;

                target = (V)(object)new AppBuilderActionGenericGoo
                {
                    // The control is written with ToJsonString and passed to Create as JSON.
                    // Create's out message is discarded, and the cast reports true whatever Create
                    // returns as Value.
                    Value = actionGeneric.Create(Value.ToJsonString(), out _),
                };
                return true;
            }

            // Reached only when V is not assignable from the action generic goo. It uses the same
            // JSON round trip, but rebuilds the control as AppBuilderControlGeneric.
            if (typeof(V).IsAssignableFrom(typeof(AppBuilderControlGenericGoo)))
            {
                target = (V)(object)new AppBuilderControlGenericGoo
                {
                    Value = new AppBuilderControlGeneric().Create(Value.ToJsonString(), out _),
                };
                return true;
            }

            target = default;
            return false;
        }

        /// <summary>
        /// Exposes Value through the IAppBuilderControl interface that T is constrained to
        /// implement.
        /// </summary>
        public new IAppBuilderControl Control => Value;
    }

    public class AppBuilderControlActionRefGoo : AppBuilderControlBaseGoo<AppBuilderControlActionRef,
        AppBuilderControlActionRefGoo>
    {

    }

    public class AppBuilderControlGenericGoo : AppBuilderControlBaseGoo<AppBuilderControlGeneric,
        AppBuilderControlGenericGoo>
    {

    }

    #endregion // AppBuilderControlGoo

    #region AppBuilderActionGoo

    public class AppBuilderActionSetParameterValuesGoo : AppBuilderActionBaseGoo<AppBuilderActionSetParameterValues,
        AppBuilderActionSetParameterValuesGoo>
    {
    }

    public class AppBuilderActionPropsSetParameterValueGoo : AppBuilderBaseGoo<AppBuilderActionPropsSetParameterValue,
        AppBuilderActionPropsSetParameterValueGoo>
    {
        /// <summary>
        /// Valid only when Value is non-null and at least one of Value.Value or Value.Source is
        /// set. If both are null the goo is invalid even though it holds an object.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (Value == null)
                    return false;
                return Value.Value != null || Value.Source != null;
            }
        }
    }

    /// <summary>
    /// Marked obsolete, so any reference to this legacy set-parameter-value goo raises a compiler
    /// warning.
    /// </summary>
    [System.Obsolete]
    public class AppBuilderLegacyActionSetParameterValueGoo : AppBuilderActionBaseGoo<
        AppBuilderLegacyActionSetParameterValue,
        AppBuilderLegacyActionSetParameterValueGoo>
    {
    }

    public class AppBuilderActionSetBrowserLocationGoo : AppBuilderActionBaseGoo<AppBuilderActionSetBrowserLocation,
        AppBuilderActionSetBrowserLocationGoo>
    {

    }

    public class AppBuilderLegacyActionSetBrowserLocationGoo : AppBuilderActionBaseGoo<
        AppBuilderLegacyActionSetBrowserLocation,
        AppBuilderLegacyActionSetBrowserLocationGoo>
    {

    }

    public class AppBuilderActionCreateModelStateGoo : AppBuilderActionBaseGoo<AppBuilderActionCreateModelState,
        AppBuilderActionCreateModelStateGoo>
    {

    }

    public class AppBuilderLegacyActionCreateModelStateGoo : AppBuilderActionBaseGoo<
        AppBuilderLegacyActionCreateModelState,
        AppBuilderLegacyActionCreateModelStateGoo>
    {

    }

    public class AppBuilderActionCloseConfiguratorGoo : AppBuilderActionBaseGoo<AppBuilderActionCloseConfigurator,
        AppBuilderActionCloseConfiguratorGoo>
    {

    }

    public class AppBuilderLegacyActionCloseConfiguratorGoo : AppBuilderActionBaseGoo<
        AppBuilderLegacyActionCloseConfigurator,
        AppBuilderLegacyActionCloseConfiguratorGoo>
    {

    }

    public class AppBuilderActionAddToCartGoo : AppBuilderActionBaseGoo<AppBuilderActionAddToCart,
        AppBuilderActionAddToCartGoo>
    {

    }

    public class AppBuilderLegacyActionAddToCartGoo : AppBuilderActionBaseGoo<AppBuilderLegacyActionAddToCart,
        AppBuilderLegacyActionAddToCartGoo>
    {

    }

    #endregion // AppBuilderActionGoo

    #region AppBuilderParamSettingsGoo

    public class AppBuilderParamSettingsValueListItemDataGoo : AppBuilderBaseGoo<AppBuilderParamSettingsValueListItemData,
        AppBuilderParamSettingsValueListItemDataGoo>
    {
    }

    public class AppBuilderParamSettingsGenericGoo : AppBuilderBaseGoo<AppBuilderParamSettingsGeneric,
        AppBuilderParamSettingsGenericGoo>
    {
    }

    #endregion // AppBuilderParamSettingsGoo
}
