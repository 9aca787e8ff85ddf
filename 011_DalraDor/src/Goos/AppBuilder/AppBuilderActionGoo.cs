/*
 * Contract for goo that exposes an App Builder action through its Action property.
 */
using Grasshopper.Kernel.Types;
using DalraDor.Models.AppBuilder;

namespace DalraDor.Goos.AppBuilder
{
  public interface IAppBuilderActionBaseGoo
    : IGH_Goo
  {
    IAppBuilderAction Action { get; }
  }
}
