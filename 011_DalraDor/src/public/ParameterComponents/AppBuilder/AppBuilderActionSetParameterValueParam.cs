using Grasshopper.Kernel;
using DalraDor.Goos;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models;
using DalraDor.Models.AppBuilder;
using System;

namespace DalraDor.ParameterComponents.AppBuilder
{
  /// <summary>
  /// Custom parameter based on <see cref="AppBuilderBaseParam<T>"/>
  /// </summary>
  public class AppBuilderActionSetParameterValueParam : AppBuilderBaseParam<AppBuilderActionSetParameterValueGoo, AppBuilderActionSetParameterValue>
  {
    #region Properties of the GH_Param class which need to be overridden

    /// <summary>
    /// Gets the GUID of this parameter. Each parameter instance needs a
    /// globally unique identifier to avoid clashes with other parameters.
    /// </summary>
    public override Guid ComponentGuid => new Guid("22BAF80F-84D0-4406-AB5A-96E7F1D9FFD6");

    #endregion Properties of the GH_Param class which need to be overridden
  }
}
