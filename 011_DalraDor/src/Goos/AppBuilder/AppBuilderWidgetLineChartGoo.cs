/*
 * Declares goo wrappers for the line chart widget and its plot settings, data sets and data
 * series; only the widget wrapper gains the generic widget cast, the others keep just the base
 * JSON behaviour.
 */
using GH_IO.Serialization;
using Grasshopper.Kernel;
using DalraDor.Models.AppBuilder;

namespace DalraDor.Goos.AppBuilder
{
  public class AppBuilderWidgetLineChartGoo : AppBuilderWidgetBaseGoo<AppBuilderWidgetLineChart, AppBuilderWidgetLineChartGoo>
  {
  }

  public class AppBuilderChartPlotSettingsGoo : AppBuilderBaseGoo<AppBuilderChartPlotSettings, AppBuilderChartPlotSettingsGoo>
  {
  }

  public class AppBuilderChartDataSetGoo : AppBuilderBaseGoo<AppBuilderChartDataSet, AppBuilderChartDataSetGoo>
  {
  }

  public class AppBuilderChartDataSeriesGoo : AppBuilderBaseGoo<AppBuilderChartDataSeries, AppBuilderChartDataSeriesGoo>
  {
  }
}
