/*
 * Gives every widget goo a cast to the generic widget goo by writing the widget to JSON and
 * reading it back through AppBuilderWidgetGeneric.Create. An empty goo casts to nothing, and any
 * target that is not the generic goo or one of its base types fails.
 */
using GH_IO.Serialization;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using DalraDor.Models.AppBuilder;

namespace DalraDor.Goos.AppBuilder
{
  /// <summary>
  /// Goo base class for the widgets.
  /// </summary>
  public class AppBuilderWidgetBaseGoo<T,Tself> : AppBuilderBaseGoo<T, Tself>
    where T : IAppBuilderObject<T>, new()
    where Tself : GH_Goo<T>, new()
  {
    public override bool CastTo<Q>(ref Q target)
    {
      target = default(Q);
      if (!IsValid)
        return false;

      if (typeof(Q).IsAssignableFrom(typeof(AppBuilderWidgetGenericGoo)))
      {
        var widget = new AppBuilderWidgetGeneric();
        target = (Q)(object)new AppBuilderWidgetGenericGoo() { Value = widget.Create(Value.ToJsonString(), out _) };
        return true;
      }

      return false;
    }
  }
}
