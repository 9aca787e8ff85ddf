/*
 * Builds one export-control definition from optional text inputs and a list of parameter values,
 * and sends it out as a single goo. SolveInstance reads inputs by index, so those indices must
 * match the order in RegisterInputParams. Any text input left empty becomes null rather than an
 * empty string. Parameter values are filtered twice, each time with a warning: first null or
 * invalid items are dropped, then items whose parameter SessionId differs from the given SessionId
 * are dropped.
 */
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalraDor.Components.AppBuilder
{
  public class AppBuilderControlExportRefComponent : AppBuilderBaseControlComponent
  {
    public AppBuilderControlExportRefComponent()
      : base("Export Control", "ExportCtrl", "Create a control for a ElviDex Export component.")
    {
    }
    
    public override Guid ComponentGuid => new Guid("689AD256-717C-4447-9746-92759E85E20D");

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddTextParameter("Name", "N", "The name of an export to reference in the definition.", GH_ParamAccess.item);
      pManager.AddTextParameter("Display Name", "D", "Define a custom name for this export control in the App.", GH_ParamAccess.item);
      // Index 1 is the parameter just added; being Optional lets the component solve without it,
      // and GetData for it then returns false.
      pManager[1].Optional = true;
      pManager.AddTextParameter("Tooltip", "T", "Add a tooltip to this export control in the App.", GH_ParamAccess.item);
      pManager[2].Optional = true;
      pManager.AddTextParameter("SessionId", "SId", "Id of the session the referenced export belongs to. No need to set this unless your App uses multiple models.", GH_ParamAccess.item);
      pManager[3].Optional = true;
      pManager.AddParameter(new AppBuilderActionPropsSetParameterValueParam(), "Parameter Values", "P", "List of parameter values to use for the export.", GH_ParamAccess.list);
      pManager[4].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(new AppBuilderControlExportRefParam(), "Control", "C", "A control definition that can be included in a controls widget.", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      GH_String ghName = null;
      // Name is not optional, yet no null check follows, so a missing name is still passed into
      // the properties as null.
      string name = DA.GetData(0, ref ghName) ? ghName.Value : null;

      GH_String ghDisplayName = null;
      string displayName = DA.GetData(1, ref ghDisplayName) ? ghDisplayName.Value : null;

      GH_String ghTooltip = null;
      string tooltip = DA.GetData(2, ref ghTooltip) ? ghTooltip.Value : null;

      GH_String ghSessionId = null;
      string sessionId = DA.GetData(3, ref ghSessionId) ? ghSessionId.Value : null;

      List<AppBuilderActionPropsSetParameterValueGoo> ghParamValues = new List<AppBuilderActionPropsSetParameterValueGoo>();
      // Starting from an empty list means ParameterValues is an empty list, not null, when input 4
      // has no data.
      List<AppBuilderActionPropsSetParameterValue> paramValues = new List<AppBuilderActionPropsSetParameterValue>();
      if (DA.GetDataList(4, ghParamValues))
      {
        // One warning covers every rejected item, however many there are.
        if (!ghParamValues.All(w => w != null && w.IsValid))
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Some parameter values are invalid and will be skipped.");
        }
        paramValues = ghParamValues.Where(w => w != null && w.IsValid).Select(g => g.Value).ToList();
      }

      // Plain == comparison, so with no SessionId given (null) only values whose parameter
      // SessionId is also null are kept. Example: SessionId "A" with values from sessions "A", "B"
      // and null keeps just the first.
      if (!paramValues.All(w => w.Parameter.SessionId == sessionId))
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Skipping parameter values whose SessionId does not match.");
        paramValues = paramValues.Where(w => w.Parameter.SessionId == sessionId).ToList();
      }

      // Overrides stays null unless a display name or a tooltip was given; a tooltip alone still
      // creates Overrides with DisplayName null.
      AppBuilderControlExportRefGoo controlGoo = new AppBuilderControlExportRefGoo
      {
        Value = new AppBuilderControlExportRef
        {
          Properties = new AppBuilderControlPropsExportRef
          {
            Name = name,
            SessionId = sessionId,
            Overrides = displayName == null && tooltip == null ? null : new AppBuilderControlPropsExportRefOverrides
            {
              DisplayName = displayName,
              Tooltip = tooltip
            },
            ParameterValues = paramValues
          }
        }
      };
      DA.SetData(0, controlGoo);
    }
  }
}
