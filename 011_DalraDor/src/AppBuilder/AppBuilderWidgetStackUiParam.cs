/*
 * Wraps AppBuilderWidgetStackUi as a hidden, optional parameter for the stack widget. Its icon and
 * the "stack-widget" documentation path override the base defaults; because the path is non-empty,
 * the base Icon getter leaves the override in place, and the path plus the container components
 * below go to the context menu builder on right-click.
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
    /// AdditionalWidgets.Stack data param component implementation.
    /// </summary>
    public class AppBuilderWidgetStackUiParam : AppBuilderBaseParam<AppBuilderWidgetStackUiGoo, AppBuilderWidgetStackUi>
    {
        /// <inheritdoc/>
        public override Guid ComponentGuid => new Guid("9F65920E-4457-4DDF-A685-DC48183DEE11");
        
        /// <summary>
        /// Static and floating container components as SourceToTarget targets, identical to the tab
        /// and accordion params.
        /// </summary>
        protected override IEnumerable<IContextMenuComponentInfo> SourceTargetComponents => new List<IContextMenuComponentInfo>
        {
            SdForGhIocContainer.GhParamContextMenuBuilder.CreateComponentInfo(
                typeof(AppBuilderStaticContainerComponent), ComponentConnectionKind.SourceToTarget),
            SdForGhIocContainer.GhParamContextMenuBuilder.CreateComponentInfo(
                typeof(AppBuilderFloatingContainerComponent), ComponentConnectionKind.SourceToTarget)
        };

        /// <inheritdoc/> 
        public override string DocumentationPath => "stack-widget";
        
        /// <inheritdoc/> 
        public override Bitmap ParameterIcon => Resources.AppBuilder_StackWidget_24;
    }
    
}
