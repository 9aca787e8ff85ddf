using GH_IO.Serialization;
using Grasshopper.Kernel;
using DalraDor.Models.AppBuilder;

namespace DalraDor.Goos.AppBuilder
{
  /// <summary>
  /// Goo class for the tab plug element.
  /// </summary>
  public class AppBuilderTabGoo : AppBuilderBaseGoo<AppBuilderTab, AppBuilderTabGoo>
  {
  }
}
