/*
 * Grasshopper parameter for AppBuilderWidgetActions values wrapped in AppBuilderWidgetActionsGoo,
 * overriding only its GUID and documentation path from AppBuilderBaseParam.
 */
using GH_IO.Serialization;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Newtonsoft.Json.Linq;
using DalraDor.Components;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.Utilities;
using ElviDex.Public.Grasshopper;
using System;
using static DalraDor.Goos.AppBuilder.AppBuilderWidgetActionsGoo;
namespace DalraDor.ParameterComponents.AppBuilder
{
  public class AppBuilderWidgetActionsParam : AppBuilderBaseParam<AppBuilderWidgetActionsGoo, AppBuilderWidgetActions>
  {
    public override Guid ComponentGuid { get { return new Guid("A2C6437C-B7AC-4394-B542-A0D84A00700E"); } }
    /// <summary>
    /// The documentation path is handed back to the base class; there is no ParameterIcon override,
    /// so the base class's icon is used.
    /// </summary>
    public override string DocumentationPath => "action-components";
  }
}
