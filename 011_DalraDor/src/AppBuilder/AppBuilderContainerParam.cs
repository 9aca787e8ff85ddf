/*
 * Exposes the container model as a hidden, optional Grasshopper parameter whose name, nickname and
 * description come from the base class's shared AppBuilderContainer instance. Its own icon and the
 * "build-container" documentation path both feed the base class: the path reaches the context menu
 * builder and, being non-empty, keeps the base Icon getter from swapping in the beta icon.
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
    /// Container param component implementation.
    /// </summary>
    public class AppBuilderContainerParam : AppBuilderBaseParam<AppBuilderContainerGoo, AppBuilderContainer>
    {
        /// <inheritdoc/>
        public override Guid ComponentGuid => new Guid("12ADA4C9-E6AE-42AC-B983-0AE4C4E43F27");

        /// <summary>
        /// Links this param to AppBuilderAppComponent as target with allowToBraching true; a fresh
        /// list is built on each read.
        /// </summary>
        protected override IEnumerable<IContextMenuComponentInfo> SourceTargetComponents => new List<IContextMenuComponentInfo>
        {
            SdForGhIocContainer.GhParamContextMenuBuilder.CreateComponentInfo(
                typeof(AppBuilderAppComponent), ComponentConnectionKind.SourceToTarget, allowToBraching: true)
        };

        /// <inheritdoc/> 
        public override Bitmap ParameterIcon => Resources.AppBuilder_Container_24;
        /// <inheritdoc/> 
        public override string DocumentationPath => "build-container";
    }
}
