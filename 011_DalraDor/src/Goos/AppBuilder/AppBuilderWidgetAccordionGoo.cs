/*
 * Wraps an accordion widget as goo; a parameter reference goo becomes an accordion whose parameter
 * list holds just that one parameter, checked before the base cast.
 */
using System;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using DalraDor.Models.AppBuilder;

namespace DalraDor.Goos.AppBuilder
{
  [Obsolete]
  public class AppBuilderWidgetAccordionGoo : AppBuilderWidgetBaseGoo<AppBuilderWidgetAccordion, AppBuilderWidgetAccordionGoo>
  {
    public override bool CastFrom(object source)
    {
      if (source is AppBuilderParameterRefGoo)
      {
        AppBuilderParameterRef parameter = (source as AppBuilderParameterRefGoo).Value;
        Value = new AppBuilderWidgetAccordion()
        {
          Properties = new AppBuilderWidgetPropsAccordion()
          {
            Parameters = new System.Collections.Generic.List<AppBuilderParameterRef>() { parameter }
          }
        };

        return true;
      }

      // Every other source is handed to the base cast, whose result is returned as is.
      return base.CastFrom(source);
    }
  }
}
