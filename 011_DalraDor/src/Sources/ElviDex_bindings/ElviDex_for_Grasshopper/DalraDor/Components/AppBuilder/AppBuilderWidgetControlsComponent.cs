/*
 * Collects controls from a list input, discards null or invalid ones under a single warning, and
 * outputs a controls widget whose properties hold the remaining controls. An empty result only
 * raises a warning; the widget is still output.
 */
using Grasshopper.Kernel;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;
using System.Collections.Generic;
using System.Linq;

namespace DalraDor.Components.AppBuilder
{
  public class AppBuilderWidgetControlsComponent : AppBuilderBaseComponent
  {
    public AppBuilderWidgetControlsComponent()
      : base("Controls Widget", "ControlsWidget", "Create an App Builder controls widget.")
    {
    }

    public override System.Guid ComponentGuid => new System.Guid("3C596F70-D699-4035-8807-4CB87F93B246");

    public override GH_Exposure Exposure => GH_Exposure.secondary;

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddParameter(new AppBuilderControlGenericParam(), "Controls", "C", "Controls to include in the widget.", GH_ParamAccess.list);
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(new AppBuilderWidgetControlsParam(), "Widget", "W", "A controls widget that can be included in a tab or directly in a container for the web application.", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      ////////////////
      // Get inputs //
      ////////////////

      // Widgets
      List<AppBuilderControlGenericGoo> controls = new List<AppBuilderControlGenericGoo>();
      // Stays null when no data is read, so Controls can be null in the output widget.
      List<IAppBuilderControl> strControls = null;
      if (DA.GetDataList(0, controls))
      {
        if (!controls.All(control => control != null && control.IsValid))
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Some controls are invalid and will be skipped.");

        strControls = controls
          .Where(control => control != null && control.IsValid)
          .Select(control => (IAppBuilderControl)control.Value)
          .ToList();
      }
      // Covers both no input (null) and every entry filtered out (empty list); in either case the
      // component still outputs a widget.
      if (strControls == null || strControls.Count == 0)
        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "The widget is empty, no controls defined.");

      var goo = new AppBuilderWidgetControlsGoo();
      goo.Value = new AppBuilderWidgetControls
      {
        Properties = new AppBuilderWidgetPropsControls
        {
          Controls = strControls
        }
      };

      ///////////////
      // Set Data //
      //////////////
      DA.SetData(0, goo);
    }
  }
}
