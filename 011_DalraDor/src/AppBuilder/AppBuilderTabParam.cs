/*
 * Wraps AppBuilderTab as a hidden, optional parameter with its own icon and the "build-tab"
 * documentation path. On right-click, the base class hands the menu builder typeof(AppBuilderTab),
 * the two container components listed below and that path, together with the pass-through
 * compatibility and resolver helpers.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using DalraDor.Components;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.Properties;
using ElviDex.Public.Grasshopper.Menu;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DalraDor.Components.AppBuilder;
using SdForGhIocContainer = ElviDex.Public.Grasshopper.Utils.IocContainer;

namespace DalraDor.ParameterComponents.AppBuilder
{
	/// <summary>
    /// Tab parameter component implementation.
    /// </summary>
    public class AppBuilderTabParam : AppBuilderBaseParam<AppBuilderTabGoo, AppBuilderTab>
    {
        /// <inheritdoc/>
        public override Guid ComponentGuid => new Guid("CD1691F7-E627-4789-99FB-E23CEE0383A5");

        /// <summary>
        /// Two entries, the static and floating container components, both as SourceToTarget
        /// without allowToBraching; a new list is built on each read.
        /// </summary>
        protected override IEnumerable<IContextMenuComponentInfo> SourceTargetComponents => new List<IContextMenuComponentInfo>
        {
            SdForGhIocContainer.GhParamContextMenuBuilder.CreateComponentInfo(
                typeof(AppBuilderStaticContainerComponent), ComponentConnectionKind.SourceToTarget),
            SdForGhIocContainer.GhParamContextMenuBuilder.CreateComponentInfo(
                typeof(AppBuilderFloatingContainerComponent), ComponentConnectionKind.SourceToTarget)
        };

        /// <inheritdoc/> 
        public override string DocumentationPath => "build-tab";

        /// <inheritdoc/> 
        public override Bitmap ParameterIcon => Resources.AppBuilder_Tab_24;
    }
}
