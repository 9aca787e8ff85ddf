using GH_IO.Serialization;
using Grasshopper.Kernel;
using DalraDor.Models.AppBuilder;

namespace DalraDor.Goos.AppBuilder
{
  /// <summary>
  /// Goo class for the container widget.
  /// </summary>
  public class AppBuilderContainerGoo : AppBuilderBaseGoo<AppBuilderContainer, AppBuilderContainerGoo>
  {
  }
}
