/*
 * Abstract base that passes name, nickname and description straight to AppBuilderBaseComponent and
 * puts derived components in the tertiary exposure group unless they override it.
 */
using Grasshopper.Kernel;

namespace DalraDor.Components.AppBuilder
{
  public abstract class AppBuilderBaseControlComponent : AppBuilderBaseComponent
  {
    /// <inheritdoc/>
    public AppBuilderBaseControlComponent(string name, string nickName, string description)
      : base(name, nickName, description)
    {
    }

    /// <inheritdoc/>
    public override GH_Exposure Exposure => GH_Exposure.tertiary;
  }
}
