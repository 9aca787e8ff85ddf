/*
 * Marked obsolete and hidden from the ribbon, this component still builds a stack widget from a
 * label, an optional icon and tooltip, and a list of child widgets. Single-item text inputs become
 * null when not read, the widget list is filtered of null or invalid entries under one warning,
 * and the result is wrapped in a goo and sent to the one output.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace DalraDor.Components.AppBuilder
{
  [Obsolete("This component is obsolete. Please use the new \"Stack Widget\" component instead.")]
  public class OBSOLETE_252203_AppBuilderWidgetStackUiComponent : AppBuilderBaseComponent
  {
    public OBSOLETE_252203_AppBuilderWidgetStackUiComponent()
      : base("Stack Widget", "Stack", "Create an App Builder stack widget from a list of widgets.")
    {
    }

    public override Guid ComponentGuid => new Guid("33CE4F79-60F6-403D-9F2D-D59B50D540D5");

    /// <summary>
    /// Hidden keeps the component off the ribbon, while instances already placed on a canvas are
    /// still matched through the GUID above.
    /// </summary>
    public override GH_Exposure Exposure => GH_Exposure.hidden;

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddTextParameter("Label", "L", "The label of the stack.", GH_ParamAccess.item);
      // Added without name arguments, so the parameter's own settings supply its name and
      // description; it sits at index 1, which the next line makes optional.
      pManager.AddParameter(new AppBuilderIconParam());
      pManager[1].Optional = true;
      pManager.AddTextParameter("Tooltip", "T", "Optional tooltip.", GH_ParamAccess.item);
      pManager[2].Optional = true;
      pManager.AddParameter(new AppBuilderWidgetGenericParam(), "Widgets", "W", "A list of widgets to include in the stack.", GH_ParamAccess.list);
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(new AppBuilderWidgetStackUiParam(), "Widget", "W", "A stack widget.", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      ////////////////
      // Get inputs //
      ////////////////

      // Label
      GH_String label = null;
      // A failed read gives a null label instead of stopping the solve.
      string strLabel = DA.GetData(0, ref label) ? label.Value : null;

      // Icon
      GH_String icon = null;
      string strIcon = DA.GetData(1, ref icon) ? icon.Value : null;

      // Tooltip
      GH_String tooltip = null;
      string strTooltip = DA.GetData(2, ref tooltip) ? tooltip.Value : null;

      // Widgets
      List<AppBuilderWidgetGenericGoo> widgets = new List<AppBuilderWidgetGenericGoo>();
      // Initialized empty so Widgets is an empty list, not null, when nothing is read.
      List<AppBuilderWidgetGeneric> strWidgets = new List<AppBuilderWidgetGeneric>();
      if (DA.GetDataList(3, widgets))
      {
        if (!widgets.All(w => w != null && w.IsValid))
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Some widgets are invalid and will be skipped.");

        strWidgets = widgets
          .Where(w => w != null && w.IsValid)
          .Select(w => w.Value)
          .ToList();
      }
      // Warns when no widgets were supplied or all were filtered out; the stack is still built and
      // output.
      if (strWidgets == null || strWidgets.Count == 0)
        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "The stack is empty, no widgets defined.");

      var goo = new AppBuilderWidgetStackUiGoo();
      goo.Value = new AppBuilderWidgetStackUi
      {
        Properties = new AppBuilderWidgetPropsStackUi
        {
          Name = strLabel,
          Icon = strIcon,
          Tooltip = strTooltip,
          Widgets = strWidgets
        }
      };

      ///////////////
      // Set Data //
      //////////////
      DA.SetData(0, goo);
    }

    /// <summary>
    /// Bitmap from the project's resources, shown as this component's icon.
    /// </summary>
    protected override Bitmap Icon => Properties.Resources.AppBuilder_StackWidget_24;
  }
}
