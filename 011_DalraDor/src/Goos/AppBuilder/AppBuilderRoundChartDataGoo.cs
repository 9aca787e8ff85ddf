/*
 * Wraps round chart data as goo using only the base JSON behaviour.
 */
using GH_IO.Serialization;
using Grasshopper.Kernel;
using DalraDor.Models.AppBuilder;

namespace DalraDor.Goos.AppBuilder
{
  public class AppBuilderRoundChartDataGoo : AppBuilderBaseGoo<AppBuilderRoundChartData, AppBuilderRoundChartDataGoo>
  {
  }
}
