/*
 * Grasshopper parameter for AppBuilderWidgetGeneric values wrapped in AppBuilderWidgetGenericGoo;
 * besides its GUID and documentation path, it supplies one context-menu component entry and
 * inherits the rest from AppBuilderBaseParam.
 */
using System;
using System.Collections.Generic;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Newtonsoft.Json.Linq;
using DalraDor.Components;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.Utilities;
using ElviDex.Public.Grasshopper;
using ElviDex.Public.Grasshopper.Menu;
using DalraDor.Components.AppBuilder;
using static DalraDor.Goos.AppBuilder.AppBuilderWidgetGenericGoo;
namespace DalraDor.ParameterComponents.AppBuilder
{
  public class AppBuilderWidgetGenericParam : AppBuilderBaseParam<AppBuilderWidgetGenericGoo, AppBuilderWidgetGeneric>
  {
    public override Guid ComponentGuid { get { return new Guid("721579D8-186C-48B9-B973-B960A4D126F2"); } }
    public override string DocumentationPath => "widget-components";
    /// <summary>
    /// Each read builds a new one-item list describing
    /// AppBuilderWidgetPropsAccordionUiItemComponent, created by the container's
    /// GhParamContextMenuBuilder with the default ComponentConnectionKind and the flags false and
    /// true.
    /// </summary>
    protected override IEnumerable<IContextMenuComponentInfo> SourceTargetComponents =>
      new List<IContextMenuComponentInfo>()
      {
        SdForGhIocContainer.GhParamContextMenuBuilder.CreateComponentInfo(typeof(AppBuilderWidgetPropsAccordionUiItemComponent), default(ComponentConnectionKind), false, true)
      };
  }
}
