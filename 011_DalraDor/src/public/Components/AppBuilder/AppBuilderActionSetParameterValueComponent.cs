using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;
using DalraDor.Properties;
using System;
using System.Linq;

namespace DalraDor.Components.AppBuilder
{
  /// <summary>
  /// Component for defining a "Set parameter value" action
  /// </summary>
  public class AppBuilderActionSetParameterValueComponent : AppBuilderBaseActionComponent
  {
    #region Constructors and destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="AppBuilderActionSetParameterValueComponent" /> class.
    /// </summary>
    public AppBuilderActionSetParameterValueComponent() : base(
        "SetParameterValue Action",
        "SetParameterValue",
        "Create an App Builder \"Set parameter value\" action."
    )
    {
    }

    #endregion Constructors and destructors

    public override Guid ComponentGuid
    {
      get { return new Guid("2B8C838C-64DA-4A76-9E92-9728F879B2C2"); }
    }

    #region Inputs / Outputs

    /// <summary>
    /// Registers all the input parameters for this component.
    /// </summary>
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddTextParameter("Label", "L", "Label of the button. Optional, defaults to \"Set parameter\".", GH_ParamAccess.item);
      pManager.AddTextParameter("Icon", "I", "An icon name. See list of preset icons.", GH_ParamAccess.item);
      pManager.AddTextParameter("Tooltip", "T", "Optional tooltip.", GH_ParamAccess.item);

      pManager.AddTextParameter("Name", "N", "The name of a parameter to reference.", GH_ParamAccess.item);
      pManager.AddTextParameter("SessionId", "SId", "Id of the session the referenced parameter belongs to. No need to set this unless your App uses dynamic parameters or multiple models.", GH_ParamAccess.item);
      pManager.AddTextParameter("Value", "V", "The value to set.", GH_ParamAccess.item);

      for(int i=0; i<3; i++)
      {
        pManager[i].Optional = true;
      }
      pManager[4].Optional = true;
    }

    /// <summary>
    /// Registers all the output parameters for this component.
    /// </summary>
    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(new DalraDor.ParameterComponents.AppBuilder.AppBuilderActionSetParameterValueParam(),
        "Action",
        "A",
        "An App Builder \"Set parameter value\" action that can be included in an actions widget.",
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
      GH_String labelGoo = null;
      string label = DA.GetData(0, ref labelGoo) ? labelGoo.Value : null;

      GH_String iconGoo = null;
      string icon = DA.GetData(1, ref iconGoo) ? iconGoo.Value : null;

      GH_String tooltipGoo = null;
      string tooltip = DA.GetData(2, ref tooltipGoo) ? tooltipGoo.Value : null;

      GH_String nameGoo = null;
      string name = DA.GetData(3, ref nameGoo) ? nameGoo.Value : null;

      GH_String sessionIdGoo = null;
      string sessionId = DA.GetData(4, ref sessionIdGoo) ? sessionIdGoo.Value : null;

      GH_String valueGoo = null;
      string value = DA.GetData(5, ref valueGoo) ? valueGoo.Value : null;

      var goo = new AppBuilderActionSetParameterValueGoo();
      goo.Value = new AppBuilderActionSetParameterValue()
      {
        Properties = new AppBuilderActionPropsSetParameterValue()
        {
          Label = label,
          Icon = icon,
          Tooltip = tooltip,
          Parameter = new AppBuilderActionParameterRef()
          {
            Name = name,
            SessionId = sessionId
          },
          Value = value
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
