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
  /// Component for defining export reference
  /// </summary>
  public class AppBuilderExportRefComponent : AppBuilderBaseComponent
  {
    #region Constructors and destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="AppBuilderExportRefComponent" /> class.
    /// </summary>
    public AppBuilderExportRefComponent() : base(
        "Export Reference",
        "ExportRef",
        "Create an export definition for an App Builder parameter widget that references a ElviDex Export component."
    )
    {
    }

    #endregion Constructors and destructors

    public override Guid ComponentGuid
    {
      get { return new Guid("4657AA9A-5324-4BD0-B9DE-D312F955B05F"); }
    }

    public override GH_Exposure Exposure => GH_Exposure.tertiary;

    #region Inputs / Outputs

    /// <summary>
    /// Registers all the input parameters for this component.
    /// </summary>
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddTextParameter("Name", "N", "The name of an export to reference in the definition.", GH_ParamAccess.item);
      pManager.AddTextParameter("Display Name", "D", "Define a custom name for this export in the App.", GH_ParamAccess.item);
      pManager[1].Optional = true;
      pManager.AddTextParameter("Group Name", "G", "Assign a custom group for this export in the App.", GH_ParamAccess.item);
      pManager[2].Optional = true;
      pManager.AddTextParameter("Tooltip", "T", "Add a tooltip to this export in the App.", GH_ParamAccess.item);
      pManager[3].Optional = true;
      pManager.AddTextParameter("SessionId", "SId", "Id of the session the referenced export belongs to. No need to set this unless your App uses multiple models.", GH_ParamAccess.item);
      pManager[4].Optional = true;
    }

    /// <summary>
    /// Registers all the output parameters for this component.
    /// </summary>
    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(new DalraDor.ParameterComponents.AppBuilder.AppBuilderExportRefParam(),
        "Export",
        "E",
        "An export definition that can be included in a parameter widget.",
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
      GH_String nameGoo = null;
      string name = DA.GetData(0, ref nameGoo) ? nameGoo.Value : null;

      GH_String displayNameGoo = null;
      string displayName = DA.GetData(1, ref displayNameGoo) ? displayNameGoo.Value : null;

      GH_String groupNameGoo = null;
      string groupName = DA.GetData(2, ref groupNameGoo) ? groupNameGoo.Value : null;

      GH_String tooltipGoo = null;
      string tooltip = DA.GetData(3, ref tooltipGoo) ? tooltipGoo.Value : null;

      GH_String sessionIdGoo = null;
      string sessionId = DA.GetData(4, ref sessionIdGoo) ? sessionIdGoo.Value : null;

      var goo = new AppBuilderExportRefGoo();
      goo.Value = new AppBuilderExportRef()
      {
        Name = name,
        SessionId = sessionId,
        Overrides = (displayName == null && groupName == null && tooltip == null) ? null : new AppBuilderParameterRefOverrides()
        {
          DisplayName = displayName,
          Group = groupName == null ? null : new AppBuilderParameterRefOverridesGroup()
          {
            Id = groupName,
            Name = groupName
          },
          Tooltip = tooltip
        }
      };

      DA.SetData(0, goo);
    }

    #endregion Inputs / Outputs

    #region Properties and fields

    /// <summary>
    /// Provides an Icon for the component.
    /// </summary>
    protected override System.Drawing.Bitmap Icon => Resources.AppBuilder_ExportReference_24;

    #endregion Properties and fields
  }
}
