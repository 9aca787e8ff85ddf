/*
 * Wraps AppBuilderWidgetAccordionUi as a hidden, optional parameter for the multiple-accordion
 * widget, using a dedicated icon and the "multiple-accordion-widget" documentation path. Since the
 * path is non-empty, the base Icon getter returns this icon rather than the beta icon; the same
 * path is passed to the context menu builder along with the component list below.
 */
using DalraDor.Goos.AppBuilder;
using System;
using System.Collections.Generic;
using System.Drawing;
using ElviDex.Public.Grasshopper.Menu;
using DalraDor.Components.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.Properties;
using SdForGhIocContainer = ElviDex.Public.Grasshopper.Utils.IocContainer;

namespace DalraDor.ParameterComponents.AppBuilder
{
	/// <summary>
    /// AdditionalWidgets.MultipleAccordion data param component implementation.
    /// </summary>
    public class AppBuilderWidgetAccordionUiParam : AppBuilderBaseParam<AppBuilderWidgetAccordionUiGoo, AppBuilderWidgetAccordionUi>
    {
        /// <inheritdoc/>
        public override Guid ComponentGuid => new Guid("8F1B24BC-58D1-4EA0-8001-5A4C554ED87B");
        
        /// <summary>
        /// Same static and floating container targets as the tab and stack params, each
        /// SourceToTarget with allowToBraching not passed.
        /// </summary>
        protected override IEnumerable<IContextMenuComponentInfo> SourceTargetComponents => new List<IContextMenuComponentInfo>
        {
            SdForGhIocContainer.GhParamContextMenuBuilder.CreateComponentInfo(
                typeof(AppBuilderStaticContainerComponent), ComponentConnectionKind.SourceToTarget),
            SdForGhIocContainer.GhParamContextMenuBuilder.CreateComponentInfo(
                typeof(AppBuilderFloatingContainerComponent), ComponentConnectionKind.SourceToTarget)
        };

        /// <inheritdoc/> 
        public override string DocumentationPath => "multiple-accordion-widget";
        /// <inheritdoc/> 
        public override Bitmap ParameterIcon => Resources.AppBuilder_MultipleAccordionWidget_24;
    }
}
