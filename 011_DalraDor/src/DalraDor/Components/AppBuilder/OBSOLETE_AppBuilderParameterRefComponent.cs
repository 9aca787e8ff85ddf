/*
 * Builds a parameter-reference definition for a parameter widget from a name plus optional display
 * name, group, tooltip, validation flag and session id, and sends it out as a single goo. Unlike
 * the control components, its fields sit directly on the reference, not inside a Properties
 * object. SolveInstance reads inputs by index, so those indices must match the order in
 * RegisterInputParams. Any input with no data becomes null.
 */
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;
using DalraDor.Properties;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino;
using System;

namespace DalraDor.Components.AppBuilder
{
  /// <summary>
  /// The Obsolete attribute only affects compile-time warnings; the class still loads and runs in
  /// existing definitions.
  /// </summary>
  [Obsolete(@"This component is obsolete. Please use the latest ""Parameter Reference"" component instead.")]
  public class OBSOLETE_250818_AppBuilderParameterRefComponent : AppBuilderBaseComponent
  {
    public OBSOLETE_250818_AppBuilderParameterRefComponent()
      : base("Parameter Reference", "ParamRef", "Create a parameter definition for an App Builder parameter widget that references a standard input parameter in Grasshopper.")
    {
    }
    
    /// <summary>
    /// Grasshopper identifies saved component instances by this GUID, so changing it would break
    /// definitions that already hold the component.
    /// </summary>
    public override Guid ComponentGuid => new Guid("79C09FD3-2E6A-40CE-B959-ECBE3A61CA12");
    /// <summary>
    /// Hidden exposure keeps the component off the toolbar while letting existing instances keep
    /// working.
    /// </summary>
    public override GH_Exposure Exposure => GH_Exposure.hidden;
    protected override System.Drawing.Bitmap Icon => Resources.AppBuilder_ParameterReference_24;

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddTextParameter("Name", "N", "The name of a parameter to reference in the definition.", GH_ParamAccess.item);
      pManager.AddTextParameter("Display Name", "D", "Define a custom name for this parameter in the App.", GH_ParamAccess.item);
      pManager[1].Optional = true;
      // Only one text value is taken here and it serves as both the group id and the group name.
      pManager.AddTextParameter("Group Name", "G", "Assign a custom group for this parameter in the App.", GH_ParamAccess.item);
      pManager[2].Optional = true;
      pManager.AddTextParameter("Tooltip", "T", "Add a tooltip to this parameter in the App.", GH_ParamAccess.item);
      pManager[3].Optional = true;
      pManager.AddBooleanParameter("Validation", "V", "If true, updating the parameter in the web application will only happen after clicking the “Accept” button.", GH_ParamAccess.item);
      pManager[4].Optional = true;
      pManager.AddTextParameter("SessionId", "SId", "Id of the session the referenced parameter belongs to. No need to set this unless your App uses dynamic parameters or multiple models.", GH_ParamAccess.item);
      pManager[5].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(new AppBuilderParameterRefParam(), "Parameter", "P", "A parameter definition that can be included in a parameter widget.", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      GH_String ghName = null;
      string name = DA.GetData(0, ref ghName) ? ghName.Value : null;

      GH_String ghDisplayName = null;
      string displayName = DA.GetData(1, ref ghDisplayName) ? ghDisplayName.Value : null;

      GH_String ghGroupName = null;
      string groupName = DA.GetData(2, ref ghGroupName) ? ghGroupName.Value : null;

      GH_String ghTooltip = null;
      string tooltip = DA.GetData(3, ref ghTooltip) ? ghTooltip.Value : null;

      GH_Boolean ghValidation = null;
      // A nullable bool separates an unset flag (null) from an explicit false.
      bool? validation = DA.GetData(4, ref ghValidation) ? ghValidation.Value : (bool?)null;

      GH_String ghSessionId = null;
      string sessionId = DA.GetData(5, ref ghSessionId) ? ghSessionId.Value : null;

      AppBuilderParameterRefGoo paramGoo = new AppBuilderParameterRefGoo
      {
        Value = new AppBuilderParameterRef
        {
          Name = name,
          AcceptRejectMode = validation,
          SessionId = sessionId,
          Overrides = displayName == null && groupName == null && tooltip == null ? null : new AppBuilderParameterRefOverrides
          {
            DisplayName = displayName,
            Group = groupName == null ? null : new AppBuilderParameterRefOverridesGroup
            {
              Id = groupName,
              Name = groupName,
            },
            Tooltip = tooltip
          }
        }
      };
      DA.SetData(0, paramGoo);
    }
  }
}
