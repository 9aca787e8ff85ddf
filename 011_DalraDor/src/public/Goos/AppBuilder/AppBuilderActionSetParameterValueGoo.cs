using DalraDor.Models.AppBuilder;

namespace DalraDor.Goos.AppBuilder
{
  /// <summary>
  /// Gh_Kernel goo container to encapsulate an app builder component.
  /// </summary>
  public class AppBuilderActionSetParameterValueGoo : AppBuilderActionBaseGoo<AppBuilderActionSetParameterValue, AppBuilderActionSetParameterValueGoo>
  {
  }
}
