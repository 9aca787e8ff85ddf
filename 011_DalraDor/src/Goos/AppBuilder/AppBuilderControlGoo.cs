/*
 * Contract for goo that exposes an App Builder control through its Control property.
 */
using Grasshopper.Kernel.Types;
using DalraDor.Models.AppBuilder;

namespace DalraDor.Goos.AppBuilder
{
  public interface IAppBuilderControlBaseGoo
    : IGH_Goo
  {
    IAppBuilderControl Control { get; }
  }
}
