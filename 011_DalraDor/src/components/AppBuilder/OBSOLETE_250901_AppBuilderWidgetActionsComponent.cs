/*
 * Builds an actions widget from a list of action goos. It keeps the valid actions in input order,
 * wraps them in the widget model, and sets that on the single output. Empty or invalid input still
 * produces a widget, together with a remark.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using DalraDor.Goos.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalraDor.Components.AppBuilder
{
  /// <summary>
  /// Component creating an actions widget
  /// </summary>
  [Obsolete("This component is obsolete. Please use a \"Controls Widget\" component instead.")]
  public class OBSOLETE_250901_AppBuilderWidgetActionsComponent : AppBuilderBaseComponent
  {
    /// <summary>
    /// Creates an instance of the component.
    /// </summary>
    public OBSOLETE_250901_AppBuilderWidgetActionsComponent() : base("Actions Widget", "ActionsWidget", "Create an App Builder actions widget.") { }

    /// <summary>
    /// Gets the unique ID for this component. Do not change this ID after release.
    /// </summary>
    public override System.Guid ComponentGuid => new System.Guid("C7E62CE7-F6CD-41A5-A8DD-9F00C82FF47B");

    public override GH_Exposure Exposure => GH_Exposure.hidden;

    /// <summary>
    /// Registers all the input parameters for this component.
    /// </summary>
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddParameter(new AppBuilderActionGenericParam(), "Actions", "A", "Actions to include in the widget.", GH_ParamAccess.list);
    }

    /// <summary>
    /// Registers all the output parameters for this component.
    /// </summary>
    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(new AppBuilderWidgetActionsParam(), "Widget", "W", "An actions widget that can be included in a tab or directly in a container for the web application.", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      List<AppBuilderActionGenericGoo> actionsGh = new List<AppBuilderActionGenericGoo>();
      List<Models.AppBuilder.IAppBuilderAction> actions = null;
      // If GetDataList returns false, actions stays null rather than becoming an empty list, and
      // the widget carries a null Actions property.
      if (DA.GetDataList(0, actionsGh))
      {
        // Null entries and goos whose IsValid is false both count as invalid, and one remark
        // covers any number of them.
        if (!actionsGh.All(a => a != null && a.IsValid))
          AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Some actions are invalid and will be skipped.");
        // Each goo's Value is cast to IAppBuilderAction, so a value that does not implement it
        // would throw here.
        actions = actionsGh.Where(a => a != null && a.IsValid).Select(a => (Models.AppBuilder.IAppBuilderAction)a.Value).ToList();
      }
      // This covers a failed read as well as a list in which every entry was filtered out. With
      // inputs [valid, null], one action is kept and no empty remark is raised.
      if (actions == null || actions.Count == 0)
        AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "The widget is empty, no actions defined.");

      var w = new AppBuilderWidgetActionsGoo
      {
        Value = new Models.AppBuilder.AppBuilderWidgetActions
        {
          Properties = new Models.AppBuilder.AppBuilderWidgetPropsActions
          {
            Actions = actions,
          },
        },
      };
      DA.SetData(0, w);
    }

    protected override System.Drawing.Bitmap Icon => Properties.Resources.sd_beta_icon_24x24;
  }
}
