/*
 * Builds one action-control definition from an optional label, icon name, tooltip and a required
 * action, and sends it out as a single goo. SolveInstance reads inputs by index, so those indices
 * must match the order in RegisterInputParams. If no action is available the component reports an
 * error and sets no output. Label, icon and tooltip are stored directly on the properties, with no
 * overrides object.
 */
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using System;

namespace DalraDor.Components.AppBuilder
{
  public class AppBuilderControlActionRefComponent : AppBuilderBaseControlComponent
  {
    public AppBuilderControlActionRefComponent()
      : base("Action Control", "ActionCtrl", "Create a control for an action.")
    {
    }

    public override Guid ComponentGuid => new Guid("B1AF1A3A-6CCD-49F5-91B5-E7179C7A95AF");

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddTextParameter("Label", "L", "The label of the action control.", GH_ParamAccess.item);
      pManager[0].Optional = true;
      pManager.AddTextParameter("Icon", "I", "An icon name. See list of icons in the documentation.", GH_ParamAccess.item);
      pManager[1].Optional = true;
      pManager.AddTextParameter("Tooltip", "T", "Optional tooltip.", GH_ParamAccess.item);
      pManager[2].Optional = true;
      // This is the only input not marked Optional, so Grasshopper flags the component when it has
      // no data.
      pManager.AddParameter(new AppBuilderActionGenericParam(), "Action", "A", "An action to be executed when clicking on the control button.", GH_ParamAccess.item);
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(new AppBuilderControlActionRefParam(), "Control", "C", "A control definition that can be included in a controls widget.", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      GH_String ghLabel = null;
      string label = DA.GetData(0, ref ghLabel) ? ghLabel.Value : null;

      GH_String ghIcon = null;
      string icon = DA.GetData(1, ref ghIcon) ? ghIcon.Value : null;

      GH_String ghTooltip = null;
      string tooltip = DA.GetData(2, ref ghTooltip) ? ghTooltip.Value : null;

      AppBuilderActionGenericGoo ghAction = null;
      // action is null both when input 3 has no data and when the goo holds a null Value; the
      // check below covers both cases.
      AppBuilderActionGeneric action = DA.GetData(3, ref ghAction) ? ghAction.Value : null;
      if (action == null)
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "No valid action could be found.");
        // Returning before SetData leaves the output empty for this solve.
        return;
      }

      // Label, icon and tooltip may each be null; only the action is guaranteed non-null at this
      // point.
      AppBuilderControlActionRefGoo controlGoo = new AppBuilderControlActionRefGoo
      {
        Value = new AppBuilderControlActionRef
        {
          Properties = new AppBuilderControlPropsActionRef
          {
            Label = label,
            Icon = icon,
            Tooltip = tooltip,
            Definition = action
          }
        }
      };
      DA.SetData(0, controlGoo);
    }
  }
}
