/*
 * Wraps AppBuilderWidgetPropsAccordionUiItem as a hidden, optional parameter for the
 * single-accordion widget item, with its own icon and the "single-accordion-widget" documentation
 * path. The base class supplies name, nickname and description from a shared model instance,
 * cancels the set-one and set-multiple prompts, and builds the right-click menu from this path and
 * the components below.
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
    /// Add data to dependent accordion param component implementation.
    /// </summary>
    public class AppBuilderWidgetPropsAccordionUiItemParam : AppBuilderBaseParam<AppBuilderWidgetPropsAccordionUiItemGoo, AppBuilderWidgetPropsAccordionUiItem>
    {
        /// <inheritdoc/>
        public override Guid ComponentGuid => new Guid("6AE5991C-F070-4F8E-BEDE-6AA201A6CC1A");
        
        /// <summary>
        /// Targets the static and floating container components; the list is rebuilt each time the
        /// base class reads it while building the menu.
        /// </summary>
        protected override IEnumerable<IContextMenuComponentInfo> SourceTargetComponents => new List<IContextMenuComponentInfo>
        {
            SdForGhIocContainer.GhParamContextMenuBuilder.CreateComponentInfo(
                typeof(AppBuilderStaticContainerComponent), ComponentConnectionKind.SourceToTarget),
            SdForGhIocContainer.GhParamContextMenuBuilder.CreateComponentInfo(
                typeof(AppBuilderFloatingContainerComponent), ComponentConnectionKind.SourceToTarget)
        };
        
        /// <inheritdoc/> 
        public override string DocumentationPath => "single-accordion-widget";
        
        /// <inheritdoc/> 
        public override Bitmap ParameterIcon => Resources.AppBuilder_SingleAccordionWidget_24;
    }
}
