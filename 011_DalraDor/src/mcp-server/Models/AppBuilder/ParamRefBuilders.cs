using System;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using DalraDor.Goos.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;

namespace DalraDor.Components.AppBuilder
{
  /// <summary>
  /// This component creates a parameter ref.
  /// </summary>
  [Obsolete("This component is obsolete. Please use a \"Parameter Control\" component instead.")]
  public class OBSOLETE_250901_AppBuilderParameterRefComponent : AppBuilderBaseComponent
  {
    /// <summary>
    /// Initializes a new instance of the AppBuilderParameterRefComponent class.
    /// </summary>
    public OBSOLETE_250901_AppBuilderParameterRefComponent()
      : base(
          "Parameter Reference",
          "ParamRef",
          "Create a parameter definition for an App Builder parameter widget that references a standard input parameter in Grasshopper."
        ) { }

    /// <summary>
    /// Gets the unique ID for this component. Do not change this ID after release.
    /// </summary>
    public override Guid ComponentGuid => new("{0F9BCC66-A4A0-4211-B546-1118C6F9B082}");

    /// <summary>
    /// Hidden from the component toolbar.
    /// </summary>
    public override GH_Exposure Exposure =>
      // SPECIAL: WITHOUT EXPOSURE
      // region EXPOSURE
      GH_Exposure.hidden;
    // endregion

    /// <summary>
    /// Registers all the input parameters for this component.
    /// </summary>
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      /*
       * THIS SECTION IS AUTO-GENERATED
       * DO NOT MODIFY
       */
      // region IN
      pManager.AddTextParameter(
        "Name",
        "N",
        "The name of a parameter to reference in the definition.",
        GH_ParamAccess.item
      );
      pManager.AddTextParameter(
        "Display Name",
        "D",
        "Define a custom name for this parameter in the App.",
        GH_ParamAccess.item
      );
      pManager[(int) 1].Optional = true;
      pManager.AddTextParameter(
        "Group Name",
        "G",
        "Assign a custom group for this parameter in the App.",
        GH_ParamAccess.item
      );
      pManager[(int) 2].Optional = true;
      pManager.AddTextParameter(
        "Tooltip",
        "T",
        "Add a tooltip to this parameter in the App.",
        GH_ParamAccess.item
      );
      pManager[(int) 3].Optional = true;
      pManager.AddBooleanParameter(
        "Validation",
        "V",
        "If true, updating the parameter in the web application will only happen after clicking the “Accept” button.",
        GH_ParamAccess.item
      );
      pManager[(int) 4].Optional = true;
      pManager.AddParameter(
        new AppBuilderParamSettingsGenericParam(),
        "Settings",
        "S",
        "Settings modifying the behaviour and style of the referenced parameter.",
        GH_ParamAccess.item
      );
      pManager[(int) 5].Optional = true;
      pManager.AddTextParameter(
        "SessionId",
        "SId",
        "Id of the session the referenced parameter belongs to. No need to set this unless your App uses dynamic parameters or multiple models.",
        GH_ParamAccess.item
      );
      pManager[(int) 6].Optional = true;
      // endregion
    }

    /// <summary>
    /// Registers all the output parameters for this component.
    /// </summary>
    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      /*
       * THIS SECTION IS AUTO-GENERATED
       * DO NOT MODIFY
       */
      // region OUT
      pManager.AddParameter(
        new AppBuilderParameterRefParam(),
        "Parameter",
        "P",
        "A parameter definition that can be included in a parameter widget.",
        GH_ParamAccess.item
      );
      // endregion
    }

    /// <summary>
    /// This is the method that actually does the work.
    /// </summary>
    /// <returns>True if solution process is successful, false otherwise.</returns>
    /// <param name="DA">Is inherited from GH_ActiveObject.SolveInstance(IGH_DataAccess DA).</param>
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
      GH_Boolean validationGoo = null;
      bool? acceptRejectMode = DA.GetData(4, ref validationGoo) ? (bool?) validationGoo.Value : null;
      AppBuilderParamSettingsGenericGoo settingsGoo = null;
      var settings = DA.GetData(5, ref settingsGoo) ? settingsGoo.Value : null;
      GH_String sessionIdGoo = null;
      string sessionId = DA.GetData(6, ref sessionIdGoo) ? sessionIdGoo.Value : null;

      var parameterRef = new AppBuilderParameterRefGoo()
      {
        Value = new Models.AppBuilder.AppBuilderParameterRef()
        {
          Name = name,
          AcceptRejectMode = acceptRejectMode,
          SessionId = sessionId,
          Overrides =
            displayName == null && groupName == null && tooltip == null && settings == null
              ? null
              : new Models.AppBuilder.AppBuilderParameterRefOverrides()
              {
                DisplayName = displayName,
                Group =
                  groupName == null
                    ? null
                    : new Models.AppBuilder.AppBuilderParameterRefOverridesGroup()
                    {
                      Id = groupName,
                      Name = groupName,
                    },
                Tooltip = tooltip,
                Settings = settings,
              },
        },
      };

      DA.SetData(0, parameterRef);
    }

    protected override System.Drawing.Bitmap Icon =>
      Properties.Resources.AppBuilder_ParameterReference_24;
  }
}
