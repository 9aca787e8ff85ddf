/*
 * Declares goo wrappers for the accordion UI widget and its items, both inheriting the generic
 * widget cast and JSON storage.
 */
using GH_IO.Serialization;
using Grasshopper.Kernel;
using DalraDor.Models.AppBuilder;

namespace DalraDor.Goos.AppBuilder
{
  public class AppBuilderWidgetAccordionUiGoo : AppBuilderWidgetBaseGoo<AppBuilderWidgetAccordionUi, AppBuilderWidgetAccordionUiGoo>
  { }

  public class AppBuilderWidgetPropsAccordionUiItemGoo : AppBuilderWidgetBaseGoo<AppBuilderWidgetPropsAccordionUiItem, AppBuilderWidgetPropsAccordionUiItemGoo>
  { }
}
