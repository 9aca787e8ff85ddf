/*
 * Grasshopper parameter for AppBuilderParameterRef values wrapped in AppBuilderParameterRefGoo,
 * inheriting all behavior except its GUID from AppBuilderBaseParam.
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
using static DalraDor.Goos.AppBuilder.AppBuilderParameterRefGoo;
namespace DalraDor.ParameterComponents.AppBuilder
{
  /// <summary>
  /// Marked Obsolete, so the compiler warns wherever this class is referenced.
  /// </summary>
  [Obsolete]
  public class AppBuilderParameterRefParam : AppBuilderBaseParam<AppBuilderParameterRefGoo, AppBuilderParameterRef>
  {
    public override Guid ComponentGuid { get { return new Guid("434877E3-493D-4D64-BEE6-14DEF27F0D64"); } }
  }
}
