/*
 * Shared base for chart components that passes its names straight to AppBuilderBaseComponent and
 * places every subclass in the quinary toolbar section.
 */
using Grasshopper.Kernel;

namespace DalraDor.Components.AppBuilder
{
  public abstract class AppBuilderBaseChartComponent : AppBuilderBaseComponent
  {
    public AppBuilderBaseChartComponent(string name, string nickName, string description)
      : base(name, nickName, description) { }

    public override GH_Exposure Exposure => GH_Exposure.quinary;
  }
}
