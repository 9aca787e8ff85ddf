/*
 * Contract for goo that exposes an App Builder output action through its OutputAction property.
 */
using Grasshopper.Kernel.Types;
using DalraDor.Models.AppBuilder;

namespace DalraDor.Goos.AppBuilder
{
  public interface IAppBuilderOutputActionBaseGoo
    : IGH_Goo
  {
    IAppBuilderOutputAction OutputAction { get; }
  }
}
