/*
 * Builds one output-control definition that points at an output by name, with an optional session
 * id, display name and tooltip, and sends it out as a single goo. It follows the same
 * input-reading pattern as the export control but has no parameter values. SolveInstance reads
 * inputs by index, so those indices must match the order in RegisterInputParams. An input with no
 * data becomes null.
 */
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino;
using System;

namespace DalraDor.Components.AppBuilder
{
  public class AppBuilderControlOutputRefComponent : AppBuilderBaseControlComponent
  {
    public AppBuilderControlOutputRefComponent()
      : base("Output Control", "OutputCtrl", "Create a control for a ElviDex Output component.")
    {
    }
    
    public override Guid ComponentGuid => new Guid("46BA8188-EE76-4C30-B331-3829ECAAAAEF");

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddTextParameter("Name", "N", "The name of an output component to reference in the definition.", GH_ParamAccess.item);
      pManager.AddTextParameter("Display Name", "D", "Define a custom name for this output control in the App.", GH_ParamAccess.item);
      // Marking inputs 1 to 3 Optional lets the component solve with only a name; their GetData
      // calls then return false.
      pManager[1].Optional = true;
      pManager.AddTextParameter("Tooltip", "T", "Add a tooltip to this output control in the App.", GH_ParamAccess.item);
      pManager[2].Optional = true;
      pManager.AddTextParameter("SessionId", "SId", "Id of the session the referenced output belongs to. No need to set this unless your App uses multiple models.", GH_ParamAccess.item);
      pManager[3].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(new AppBuilderControlOutputRefParam(), "Control", "C", "A control definition that can be included in a controls widget.", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      GH_String ghName = null;
      // Name is not checked, so a missing name yields a control whose Name is null.
      string name = DA.GetData(0, ref ghName) ? ghName.Value : null;

      GH_String ghDisplayName = null;
      string displayName = DA.GetData(1, ref ghDisplayName) ? ghDisplayName.Value : null;

      GH_String ghTooltip = null;
      string tooltip = DA.GetData(2, ref ghTooltip) ? ghTooltip.Value : null;

      GH_String ghSessionId = null;
      // A missing SessionId stays null and is stored as is; no default session is chosen here.
      string sessionId = DA.GetData(3, ref ghSessionId) ? ghSessionId.Value : null;

      // An Overrides object is created only when a display name or a tooltip was given, so a plain
      // reference carries null Overrides.
      AppBuilderControlOutputRefGoo controlGoo = new AppBuilderControlOutputRefGoo
      {
        Value = new AppBuilderControlOutputRef
        {
          Properties = new AppBuilderControlPropsOutputRef
          {
            Name = name,
            SessionId = sessionId,
            Overrides = displayName == null && tooltip == null ? null : new AppBuilderControlPropsOutputRefOverrides
            {
              DisplayName = displayName,
              Tooltip = tooltip
            }
          }
        }
      };
      DA.SetData(0, controlGoo);
    }
  }
}
