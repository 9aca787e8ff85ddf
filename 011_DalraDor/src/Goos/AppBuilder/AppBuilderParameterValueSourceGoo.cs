/*
 * Contract for goo that exposes an App Builder parameter value source through its Source property.
 */
using Grasshopper.Kernel.Types;
using DalraDor.Models.AppBuilder;

namespace DalraDor.Goos.AppBuilder
{
  public interface IAppBuilderParameterValueSourceBaseGoo
    : IGH_Goo
  {
    IAppBuilderParameterValueSource Source { get; }
  }
}
