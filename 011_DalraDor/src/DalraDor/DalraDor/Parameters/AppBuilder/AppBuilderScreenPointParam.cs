/*
 * Grasshopper parameter carrying screen points, typed by the goo and model pair given to
 * AppBuilderBaseParam. It overrides only the GUID and the context-menu link to the floating
 * container component's input.
 */
using ElviDex.Public.Grasshopper.Menu;
using DalraDor.Components.AppBuilder;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using System;
using System.Collections.Generic;

namespace DalraDor.ParameterComponents.AppBuilder
{
  public class AppBuilderScreenPointParam : AppBuilderBaseParam<AppBuilderScreenPointGoo, AppBuilderScreenPoint>
  {
    public override Guid ComponentGuid => new Guid("F3C8D2E0-597B-4162-BDE8-97C61511F770");

    protected override IEnumerable<IContextMenuComponentInfo> SourceTargetComponents =>
      new List<IContextMenuComponentInfo>()
      {
        SdForGhIocContainer.GhParamContextMenuBuilder.CreateComponentInfo(typeof(AppBuilderFloatingContainerComponent), ComponentConnectionKind.Input)
      };
  }
}
