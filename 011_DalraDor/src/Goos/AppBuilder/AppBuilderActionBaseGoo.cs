/*
 * Wraps action models as Grasshopper goo and lets any of them be cast to the generic action goo by
 * writing the action to JSON and reading it back through AppBuilderActionGeneric.Create. The
 * Action property exposes the wrapped value through the action interface.
 */
using System;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using DalraDor.Models.AppBuilder;

namespace DalraDor.Goos.AppBuilder
{
  /// <summary>
  /// Base goo class for actions
  /// </summary>
  public class AppBuilderActionBaseGoo<T,Tself> : AppBuilderBaseGoo<T, Tself>, IAppBuilderActionBaseGoo
    where T : IAppBuilderObject<T>, IAppBuilderAction, new()
    where Tself : GH_Goo<T>, new()
  {
    public override bool CastTo<Q>(ref Q target)
    {
      target = default(Q);
      if (!IsValid)
        return false;

      // Q may be the generic goo itself or any base type or interface of it, such as IGH_Goo, so
      // those requests also receive the generic copy; every other target fails.
      if (typeof(Q).IsAssignableFrom(typeof(AppBuilderActionGenericGoo)))
      {
        var dummy = new AppBuilderActionGeneric();
        target = (Q)(object)new AppBuilderActionGenericGoo()
        {
          Value = dummy.Create(Value.ToJsonString(), out _)
        };
        return true;
      }

      return false;
    }

    /// <summary>
    /// Access to the actual, typed action
    /// </summary>
    public IAppBuilderAction Action => Value as IAppBuilderAction;
  }

  /// <summary>
  /// Goo class for generic actions.
  /// </summary>
  public class AppBuilderActionGenericGoo : AppBuilderActionBaseGoo<AppBuilderActionGeneric, AppBuilderActionGenericGoo>
  { }
}
