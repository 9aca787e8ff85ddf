using GH_IO.Serialization;
using Grasshopper.Kernel;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;

namespace DalraDor.Goos.AppBuilder
{
  /// <summary>
  /// Goo class for <see cref="AppBuilderParameterDefinition"/>.
  /// </summary>
  public class AppBuilderParameterDefinitionGoo : AppBuilderBaseGoo<AppBuilderParameterDefinition, AppBuilderParameterDefinitionGoo> 
  {
  }
}
