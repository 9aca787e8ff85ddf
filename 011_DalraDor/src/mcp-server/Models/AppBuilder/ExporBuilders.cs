using System;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;

namespace DalraDor.Components.AppBuilder
{
  /// <summary>
  /// This component creates an export ref.
  /// </summary>
  [Obsolete("This component is obsolete. Please use an \"Export Control\" component instead.")]
  public class OBSOLETE_250901_AppBuilderExportRefComponent : AppBuilderBaseComponent
  {
    /// <summary>
    /// Initializes a new instance of the AppBuilderExportRefComponent class.
    /// </summary>
    public OBSOLETE_250901_AppBuilderExportRefComponent()
      : base(
          "Export Reference",
          "ExportRef",
          "Create an export definition for an App Builder parameter widget that references a ElviDex Export component."
        ) { }

    /// <summary>
    /// Gets the unique ID for this component. Do not change this ID after release.
    /// </summary>
    public override Guid ComponentGuid => new("{4657AA9A-5324-4BD0-B9DE-D312F955B05F}");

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
        "The name of an export to reference in the definition.",
        GH_ParamAccess.item
      );
      pManager.AddTextParameter(
        "Display Name",
        "D",
        "Define a custom name for this export in the App.",
        GH_ParamAccess.item
      );
      pManager[(int) 1].Optional = true;
      pManager.AddTextParameter(
        "Group Name",
        "G",
        "Assign a custom group for this export in the App.",
        GH_ParamAccess.item
      );
      pManager[(int) 2].Optional = true;
      pManager.AddTextParameter(
        "Tooltip",
        "T",
        "Add a tooltip to this export in the App.",
        GH_ParamAccess.item
      );
      pManager[(int) 3].Optional = true;
      pManager.AddTextParameter(
        "SessionId",
        "SId",
        "Id of the session the referenced export belongs to. No need to set this unless your App uses multiple models.",
        GH_ParamAccess.item
      );
      pManager[(int) 4].Optional = true;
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
        new ParameterComponents.AppBuilder.AppBuilderExportRefParam(),
        "Export",
        "E",
        "An export definition that can be included in a parameter widget.",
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
      GH_String sessionIdGoo = null;
      string sessionId = DA.GetData(4, ref sessionIdGoo) ? sessionIdGoo.Value : null;

      var exportRef = new AppBuilderExportRefGoo()
      {
        Value = new AppBuilderExportRef()
        {
          Name = name,
          SessionId = sessionId,
          Overrides =
            displayName == null && groupName == null && tooltip == null
              ? null
              : new AppBuilderParameterRefOverrides()
              {
                DisplayName = displayName,
                Group =
                  groupName == null
                    ? null
                    : new AppBuilderParameterRefOverridesGroup()
                    {
                      Id = groupName,
                      Name = groupName,
                    },
                Tooltip = tooltip,
              },
        },
      };

      DA.SetData(0, exportRef);
    }

    protected override System.Drawing.Bitmap Icon =>
      Properties.Resources.AppBuilder_ExportReference_24;
  }
}
