using GH_IO.Serialization;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;

namespace DalraDor.Goos.AppBuilder
{
  /// <summary>
  /// Base goo class for parameter value sources
  /// </summary>
  public class AppBuilderParameterValueSourceBaseGoo<T,Tself> : AppBuilderBaseGoo<T, Tself>, IAppBuilderParameterValueSourceBaseGoo
    where T : IAppBuilderObject<T>, IAppBuilderParameterValueSource, new()
    where Tself : GH_Goo<T>, new()
  {
    public override bool CastTo<Q>(ref Q target)
    {
      target = default(Q);
      if (!IsValid)
        return false;

      if (typeof(Q).IsAssignableFrom(typeof(AppBuilderParameterValueSourceGenericGoo)))
      {
        var dummy = new AppBuilderParameterValueSourceGeneric();
        target = (Q)(object)new AppBuilderParameterValueSourceGenericGoo()
        {
          Value = dummy.Create(Value.ToJsonString(), out _)
        };
        return true;
      }

      return false;
    }

    /// <summary>
    /// Access to the actual, typed source
    /// </summary>
    public IAppBuilderParameterValueSource Source => Value as IAppBuilderParameterValueSource;
  }

  /// <summary>
  /// Goo class for sdtf sources
  /// </summary>
  public class AppBuilderParameterValueSourceSdtfGoo : AppBuilderParameterValueSourceBaseGoo<AppBuilderParameterValueSourceSdtf, AppBuilderParameterValueSourceSdtfGoo>
  { }

  /// <summary>
  /// Goo class for data output sources
  /// </summary>
  public class AppBuilderParameterValueSourceDataOutputGoo : AppBuilderParameterValueSourceBaseGoo<AppBuilderParameterValueSourceDataOutput, AppBuilderParameterValueSourceDataOutputGoo>
  { }

  /// <summary>
  /// Goo class for export sources
  /// </summary>
  public class AppBuilderParameterValueSourceExportGoo : AppBuilderParameterValueSourceBaseGoo<AppBuilderParameterValueSourceExport, AppBuilderParameterValueSourceExportGoo>
  { }

  /// <summary>
  /// Goo class for model state sources
  /// </summary>
  public class AppBuilderParameterValueSourceModelStateGoo : AppBuilderParameterValueSourceBaseGoo<AppBuilderParameterValueSourceModelState, AppBuilderParameterValueSourceModelStateGoo>
  { }

  /// <summary>
  /// Goo class for screenshot sources
  /// </summary>
  public class AppBuilderParameterValueSourceScreenshotGoo : AppBuilderParameterValueSourceBaseGoo<AppBuilderParameterValueSourceScreenshot, AppBuilderParameterValueSourceScreenshotGoo>
  { }

  /// <summary>
  /// Goo class for generic parameter value sources.
  /// </summary>
  public class AppBuilderParameterValueSourceGenericGoo : AppBuilderParameterValueSourceBaseGoo<AppBuilderParameterValueSourceGeneric, AppBuilderParameterValueSourceGenericGoo>
  { }
}
