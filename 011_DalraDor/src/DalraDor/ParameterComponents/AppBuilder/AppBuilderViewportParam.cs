/*
 * Declares five AppBuilder parameters for control references: export, parameter, output, action
 * and a generic control. Each binds a goo type to a model type through AppBuilderBaseParam and
 * supplies only a fixed GUID, a documentation path and an icon from the resources.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using DalraDor.Models.AppBuilder;
using System;
using Grasshopper.Kernel.Types;
using System.Windows.Forms;
using ElviDex.Public.Grasshopper.Menu;
using DalraDor.Components.AppBuilder;
using DalraDor.Goos.AppBuilder;
using DalraDor.Properties;
using System.Drawing;
using Rhino.Geometry.Collections;

namespace DalraDor.ParameterComponents.AppBuilder
{
  public class AppBuilderControlExportRefParam : AppBuilderBaseParam<AppBuilderControlExportRefGoo, AppBuilderControlExportRef>
  {
    /// <summary>
    /// Grasshopper identifies each parameter in saved definitions by its GUID, so none of these may
    /// change or be shared between the classes.
    /// </summary>
    public override Guid ComponentGuid => new("B49E4A6F-2ED3-44BB-9779-9EF8A82D14D6");
    public override string DocumentationPath => "export-control";
    public override Bitmap ParameterIcon => Resources.AppBuilder_ExportControl_24;
  }

  public class AppBuilderControlParameterRefParam : AppBuilderBaseParam<AppBuilderControlParameterRefGoo, AppBuilderControlParameterRef>
  {
    public override Guid ComponentGuid => new("B979F21D-2BCD-4FF2-A27A-E0C1AC440166");
    public override string DocumentationPath => "parameter-control";
    public override Bitmap ParameterIcon => Resources.AppBuilder_ParameterControl_24;
  }

  public class AppBuilderControlOutputRefParam : AppBuilderBaseParam<AppBuilderControlOutputRefGoo, AppBuilderControlOutputRef>
  {
    public override Guid ComponentGuid => new("F2EEF55B-1980-4B2A-A65B-B5B9D4DAE1C1");

    public override string DocumentationPath => "output-control";

    public override Bitmap ParameterIcon => Resources.AppBuilder_OutputControl_24;
  }

  public class AppBuilderControlActionRefParam : AppBuilderBaseParam<AppBuilderControlActionRefGoo, AppBuilderControlActionRef>
  {
    public override Guid ComponentGuid => new("C95DAA56-38B4-4783-803F-67FB17255854");
    public override string DocumentationPath => "action-control";
    public override Bitmap ParameterIcon => Resources.AppBuilder_ActionControl_24;
  }

  public class AppBuilderControlGenericParam : AppBuilderBaseParam<AppBuilderControlGenericGoo, AppBuilderControlGeneric>
  {
    public override Guid ComponentGuid => new("BCD23081-4A9F-4C41-9575-D20231D89384");

    /// <summary>
    /// Points to the documentation page for control components as a whole rather than to a single
    /// control kind.
    /// </summary>
    public override string DocumentationPath => "control-components";

    public override Bitmap ParameterIcon => Resources.AppBuilder_ControlsWidget_24;
  }
}
