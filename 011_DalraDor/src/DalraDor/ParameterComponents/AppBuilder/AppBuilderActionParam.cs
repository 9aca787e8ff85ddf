/*
 * Declares three Grasshopper parameters. Each pairs a goo wrapper with an AppBuilder model type
 * through AppBuilderBaseParam and has a fixed component GUID. The two current ones add a
 * documentation path and a toolbar icon, and the legacy one is marked obsolete and hidden.
 */
using Grasshopper.Kernel;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using System;
using System.Drawing;
using System.Windows.Forms;
using DalraDor.Properties;

namespace DalraDor.ParameterComponents.AppBuilder
{
  public class AppBuilderActionSetParameterValuesParam : AppBuilderBaseParam<AppBuilderActionSetParameterValuesGoo, AppBuilderActionSetParameterValues>
  {
    /// <summary>
    /// Grasshopper identifies the parameter in saved definitions by this GUID, so it must not
    /// change.
    /// </summary>
    public override Guid ComponentGuid => new("22807A5F-E4DE-4D9B-97B3-2E8710B3A072");
    public override string DocumentationPath => "set-parameter-values";

    public override Bitmap ParameterIcon => Resources.AppBuilder_Action_SetParameterValues_24;
  }
  public class AppBuilderActionPropsSetParameterValueParam : AppBuilderBaseParam<AppBuilderActionPropsSetParameterValueGoo, AppBuilderActionPropsSetParameterValue>
  {
    public override Guid ComponentGuid => new("BC05AB01-CCDF-490B-8FEA-6AB18DFDA18D");
    public override string DocumentationPath => "parameter-value";
    public override Bitmap ParameterIcon => Resources.ParameterValue_24;
  }

  [Obsolete]
  public class AppBuilderLegacyActionSetParameterValueParam : AppBuilderBaseParam<AppBuilderLegacyActionSetParameterValueGoo, AppBuilderLegacyActionSetParameterValue>
  {
    public override Guid ComponentGuid => new("22BAF80F-84D0-4406-AB5A-96E7F1D9FFD6");
    /// <summary>
    /// Hidden exposure keeps the obsolete parameter off the component tabs while the type stays
    /// available.
    /// </summary>
    public override GH_Exposure Exposure => GH_Exposure.hidden;

  }
}
