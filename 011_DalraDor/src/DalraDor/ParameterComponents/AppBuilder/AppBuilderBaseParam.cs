/*
 * Defines two AppBuilder parameters that differ from their base only in their GUID and in the
 * component that the context menu offers to wire in as a source. Each list is rebuilt on every
 * access and holds a single entry that is kept out of the toolbar.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using ElviDex.Public.Grasshopper.Menu;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using System;
using System.Collections.Generic;

namespace DalraDor.ParameterComponents.AppBuilder
{
  public class AppBuilderContainerPropsParam : AppBuilderBaseParam<AppBuilderContainerPropsGoo, AppBuilderContainerProps>
  {
    public override Guid ComponentGuid => new("EC0C889E-493C-4862-8E7F-A4D11488F9B9");

    /// <summary>
    /// Offers the floating container component as the source for container props.
    /// </summary>
    protected override IEnumerable<IContextMenuComponentInfo> SourceTargetComponents => new List<IContextMenuComponentInfo>()
    {
      SdForGhIocContainer.GhParamContextMenuBuilder.CreateComponentInfo(typeof(Components.AppBuilder.AppBuilderFloatingContainerComponent), ComponentConnectionKind.Source, showInToolbar: false),
    };
  }
  public class AppBuilderContainerMobileFallbackParam : AppBuilderBaseParam<AppBuilderContainerMobileFallbackGoo, AppBuilderContainerMobileFallback>
  {
    public override Guid ComponentGuid => new("AABD4AAF-932C-4202-8B7F-D6840296257C");

    /// <summary>
    /// Offers the container props component as the source for the mobile fallback.
    /// </summary>
    protected override IEnumerable<IContextMenuComponentInfo> SourceTargetComponents => new List<IContextMenuComponentInfo>()
    {
      SdForGhIocContainer.GhParamContextMenuBuilder.CreateComponentInfo(typeof(Components.AppBuilder.AppBuilderContainerPropsComponent), ComponentConnectionKind.Source, showInToolbar: false),
    };
  }
}
