/*
 * Wraps a controls widget as goo; when the base cast fails, a generic control goo becomes a new
 * controls widget whose list holds that single control.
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
  /// Goo class for <see cref="AppBuilderWidgetControls"/>.
  /// </summary>
  public class AppBuilderWidgetControlsGoo : AppBuilderWidgetBaseGoo<AppBuilderWidgetControls, AppBuilderWidgetControlsGoo>
  { 
    public override bool CastFrom(object source)
    {
      if(base.CastFrom(source))
        return true;

      // cast a generic control goo
      if (source is AppBuilderControlGenericGoo)
      {
        var control = (source as AppBuilderControlGenericGoo).Value;

        Value = new AppBuilderWidgetControls()
        {
          Properties = new AppBuilderWidgetPropsControls()
          {
            Controls = new List<IAppBuilderControl>(){control}
          }
        };
      }

      // A source of neither kind leaves Value as it was, so the result reports only whether a
      // value is held.
      return Value != null;
    }
  }
}
