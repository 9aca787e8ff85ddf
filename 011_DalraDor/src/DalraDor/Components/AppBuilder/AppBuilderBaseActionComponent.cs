/*
 * Shared base for App Builder action components that puts them in the quarternary exposure section
 * of the component tab, unless a subclass overrides Exposure.
 */
using Grasshopper.Kernel;

namespace DalraDor.Components.AppBuilder
{
  public abstract class AppBuilderBaseActionComponent: AppBuilderBaseComponent
  {
    public AppBuilderBaseActionComponent(string name, string nickName, string description) : base(name, nickName, description)
    {
    }

    public override GH_Exposure Exposure
    {
      get
      {
        return GH_Exposure.quarternary;
      }
    }

  }
}
