using GH_IO.Serialization;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;

namespace DalraDor.Goos.AppBuilder
{
  /// <summary>
  /// Base goo class for output actions
  /// </summary>
  public class AppBuilderOutputActionBaseGoo<T,Tself> : AppBuilderBaseGoo<T, Tself>, IAppBuilderOutputActionBaseGoo
    where T : IAppBuilderObject<T>, IAppBuilderOutputAction, new()
    where Tself : GH_Goo<T>, new()
  {
    public override bool CastTo<Q>(ref Q target)
    {
      target = default(Q);
      if (!IsValid)
        return false;

      if (typeof(Q).IsAssignableFrom(typeof(AppBuilderOutputActionGenericGoo)))
      {
        var dummy = new AppBuilderOutputActionGeneric();
        target = (Q)(object)new AppBuilderOutputActionGenericGoo()
        {
          Value = dummy.Create(Value.ToJsonString(), out _)
        };
        return true;
      }

      return false;
    }

    /// <summary>
    /// Access to the actual, typed output action
    /// </summary>
    public IAppBuilderOutputAction OutputAction => Value as IAppBuilderOutputAction;
  }

  /// <summary>
  /// Goo class for output actions of type set parameter value.
  /// </summary>
  public class AppBuilderOutputActionSetParameterValueGoo : AppBuilderOutputActionBaseGoo<AppBuilderOutputActionSetParameterValue, AppBuilderOutputActionSetParameterValueGoo>
  { }

  /// <summary>
  /// Goo class for generic output actions.
  /// </summary>
  public class AppBuilderOutputActionGenericGoo : AppBuilderOutputActionBaseGoo<AppBuilderOutputActionGeneric, AppBuilderOutputActionGenericGoo>
  { }
}
