/*
 * Wraps an actions widget as goo; when the base cast fails, a generic action goo becomes a new
 * actions widget whose list holds that single action.
 */
using System.Collections.Generic;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using DalraDor.Models.AppBuilder;

namespace DalraDor.Goos.AppBuilder
{
  /// <summary>
  /// Goo class for <see cref="AppBuilderWidgetActions"/>.
  /// </summary>
  public class AppBuilderWidgetActionsGoo : AppBuilderWidgetBaseGoo<AppBuilderWidgetActions, AppBuilderWidgetActionsGoo>
  {
    public override bool CastFrom(object source)
    {
      if(base.CastFrom(source))
        return true;

      // cast AppBuilderActionGoo
      if (source is AppBuilderActionGenericGoo)
      {
        var action = (source as AppBuilderActionGenericGoo).Value;

        Value = new AppBuilderWidgetActions()
        {
          Properties = new AppBuilderWidgetPropsActions()
          {
            Actions = new List<IAppBuilderAction>(){action}
          }
        };
      }

      // A source of neither kind leaves Value as it was, so the result reports only whether a
      // value is held.
      return Value != null;
    }
  }
}
