/*
 * Builds an App Builder parameter reference as a Grasshopper component. RegisterInputParams
 * declares a required Name and six optional inputs, and SolveInstance reads them back by the same
 * indices, so the two methods must stay in step. Each input that has no data becomes null rather
 * than a default value. The values are wrapped in an AppBuilderParameterRef inside an
 * AppBuilderParameterRefGoo on the single output, where a parameter widget can pick it up.
 */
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
  /// Component for defining parameter reference widget
  /// </summary>
  public class AppBuilderParameterRefComponent : AppBuilderBaseComponent
  {
    #region Constructors and destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="AppBuilderParameterRefComponent" /> class.
    /// </summary>
    public AppBuilderParameterRefComponent() : base(
        "Parameter Reference",
        "ParamRef",
        "Create a parameter definition for an App Builder parameter widget that references a standard input parameter in Grasshopper."
    )
    {
    }

    #endregion Constructors and destructors

    public override Guid ComponentGuid
    {
      // Grasshopper uses this GUID to identify the component in saved documents, so changing it
      // would stop existing definitions from finding it.
      get { return new Guid("0F9BCC66-A4A0-4211-B546-1118C6F9B082"); }
    }

    public override GH_Exposure Exposure => GH_Exposure.tertiary;

    #region Inputs / Outputs

    /// <summary>
    /// Registers all the input parameters for this component.
    /// </summary>
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddTextParameter("Name", "N", "The name of a parameter to reference in the definition.", GH_ParamAccess.item);
      pManager.AddTextParameter("Display Name", "D", "Define a custom name for this parameter in the App.", GH_ParamAccess.item);
      // Each Optional flag is set by index right after its Add call, so inserting an input earlier
      // would shift these indices and the matching GetData indices in SolveInstance.
      pManager[1].Optional = true;
      pManager.AddTextParameter("Group Name", "G", "Assign a custom group for this parameter in the App.", GH_ParamAccess.item);
      pManager[2].Optional = true;
      pManager.AddTextParameter("Tooltip", "T", "Add a tooltip to this parameter in the App.", GH_ParamAccess.item);
      pManager[3].Optional = true;
      // Only Name at index 0 is left required; Validation is a boolean input, unlike the text
      // inputs around it.
      pManager.AddBooleanParameter("Validation", "V", "If true, updating the parameter in the web application will only happen after clicking the “Accept” button.", GH_ParamAccess.item);
      pManager[4].Optional = true;
      // The Settings input uses a custom parameter type so that index 5 delivers
      // AppBuilderParamSettingsGenericGoo values to SolveInstance.
      pManager.AddParameter(new DalraDor.ParameterComponents.AppBuilder.AppBuilderParamSettingsGenericParam(),
        "Settings",
        "S",
        "Settings modifying the behaviour and style of the referenced parameter.",
        GH_ParamAccess.item);
      pManager[5].Optional = true;
      pManager.AddTextParameter("SessionId", "SId", "Id of the session the referenced parameter belongs to. No need to set this unless your App uses dynamic parameters or multiple models.", GH_ParamAccess.item);
      pManager[6].Optional = true;
    }

    /// <summary>
    /// Registers all the output parameters for this component.
    /// </summary>
    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(new DalraDor.ParameterComponents.AppBuilder.AppBuilderParameterRefParam(),
        "Parameter",
        "P",
        "A parameter definition that can be included in a parameter widget.",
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
      // GetData returns false when the input has no data, and null is then used instead of reading
      // Value from the still-null goo.
      string name = DA.GetData(0, ref nameGoo) ? nameGoo.Value : null;

      GH_String displayNameGoo = null;
      string displayName = DA.GetData(1, ref displayNameGoo) ? displayNameGoo.Value : null;

      GH_String groupNameGoo = null;
      string groupName = DA.GetData(2, ref groupNameGoo) ? groupNameGoo.Value : null;

      GH_String tooltipGoo = null;
      string tooltip = DA.GetData(3, ref tooltipGoo) ? tooltipGoo.Value : null;

      GH_Boolean validationReqGoo = null;
      // The cast to bool? keeps an unset Validation input as null, so AcceptRejectMode stays
      // distinct from an explicit false.
      bool? validationReq = DA.GetData(4, ref validationReqGoo) ? (bool?)validationReqGoo.Value : null;

      AppBuilderParamSettingsGenericGoo settingsGoo = null;
      // Settings goes only into Overrides below, so supplying it alone is enough to create an
      // Overrides object.
      AppBuilderParamSettingsGeneric settings = DA.GetData(5, ref settingsGoo) ? settingsGoo.Value : null;

      GH_String sessionIdGoo = null;
      string sessionId = DA.GetData(6, ref sessionIdGoo) ? sessionIdGoo.Value : null;

      var goo = new AppBuilderParameterRefGoo();
      // Overrides stays null only when display name, group, tooltip and settings are all null. For
      // example, giving only Tooltip "Width" yields Overrides with that tooltip and DisplayName,
      // Group and Settings null. The group's Id and Name both take the group name text, so equal
      // group names give equal ids.
      goo.Value = new AppBuilderParameterRef()
      {
        Name = name,
        AcceptRejectMode = validationReq,
        SessionId = sessionId,
        Overrides = (displayName == null && groupName == null && tooltip == null && settings == null) ? null : new AppBuilderParameterRefOverrides()
        {
          DisplayName = displayName,
          Group = groupName == null ? null : new AppBuilderParameterRefOverridesGroup()
          {
            Id = groupName,
            Name = groupName
          },
          Tooltip = tooltip,
          Settings = settings
        }
      };

      // Index 0 is the single Parameter output that RegisterOutputParams declares.
      DA.SetData(0, goo);
    }

    #endregion Inputs / Outputs

    #region Properties and fields

    /// <summary>
    /// Provides an Icon for the component.
    /// </summary>
    protected override System.Drawing.Bitmap Icon => Resources.AppBuilder_ParameterReference_24;

    #endregion Properties and fields
  }
}
