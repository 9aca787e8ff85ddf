/*
 * Grasshopper parameter for AppBuilderWidgetAccordion values wrapped in
 * AppBuilderWidgetAccordionGoo; only its GUID is defined here, and the rest is inherited from
 * AppBuilderBaseParam.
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
using static DalraDor.Goos.AppBuilder.AppBuilderWidgetAccordionGoo;
namespace DalraDor.ParameterComponents.AppBuilder
{
  [Obsolete]
  public class AppBuilderWidgetAccordionParam : AppBuilderBaseParam<AppBuilderWidgetAccordionGoo, AppBuilderWidgetAccordion>
  {
    /// <summary>
    /// Kept constant so that saved definitions can still resolve this parameter type.
    /// </summary>
    public override Guid ComponentGuid { get { return new Guid("9C0CAC00-B198-42B0-8864-32D65612DB47"); } }
  }
}
