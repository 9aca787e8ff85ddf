using Grasshopper.Kernel;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;
using DalraDor.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalraDor.Components.AppBuilder
{
  /// <summary>
  /// Component for defining actions widget
  /// </summary>
  public class AppBuilderWidgetActionsComponent : AppBuilderBaseComponent
  {
    #region Constructors and destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="AppBuilderWidgetActionsComponent" /> class.
    /// </summary>
    public AppBuilderWidgetActionsComponent() : base(
        "Actions Widget",
        "ActionsWidget",
        "Create an App Builder actions widget."
    )
    {
    }

    #endregion Constructors and destructors

    public override Guid ComponentGuid
    {
      get { return new Guid("C7E62CE7-F6CD-41A5-A8DD-9F00C82FF47B"); }
    }

    public override GH_Exposure Exposure => GH_Exposure.secondary;

    #region Inputs / Outputs

    /// <summary>
    /// Registers all the input parameters for this component.
    /// </summary>
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddParameter(new DalraDor.ParameterComponents.AppBuilder.AppBuilderActionGenericParam(),
        "Actions",
        "A",
        "Actions to include in the widget.",
        GH_ParamAccess.list);
    }

    /// <summary>
    /// Registers all the output parameters for this component.
    /// </summary>
    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(new DalraDor.ParameterComponents.AppBuilder.AppBuilderWidgetActionsParam(),
        "Widget",
        "W",
        "An actions widget that can be included in a tab or directly in a container for the web application.",
        GH_ParamAccess.item);
    }

    /// <summary>
    /// This is the method that actually does the work.
    /// </summary>
    /// <param name="DA">
    /// The DA object can be used to retrieve data from input parameters and
    /// to store data in output parameters.
    /// </param>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      var actionGoos = new List<AppBuilderActionGenericGoo>();
      List<IAppBuilderAction> actions = null;

      if(DA.GetDataList(0, actionGoos))
      {
        if (actionGoos.Any(a => a == null || !a.IsValid))
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Some actions are invalid and will be skipped.");
        actions = actionGoos.Where(a => a != null && a.IsValid).Select(a => a.Value).ToList();
      }
      if (actions == null || actions.Count == 0)
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "The widget is empty, no actions defined.");
      }

      var goo = new AppBuilderWidgetActionsGoo();
      goo.Value = new AppBuilderWidgetActions()
      {
        Properties = new AppBuilderWidgetPropsActions()
        {
          Actions = actions
        }
      };

      DA.SetData(0, goo);
    }

    #endregion Inputs / Outputs

    #region Properties and fields

    /// <summary>
    /// Provides an Icon for the component.
    /// </summary>
    protected override System.Drawing.Bitmap Icon => Resources.sd_beta_icon_24x24;

    #endregion Properties and fields
  }
}
