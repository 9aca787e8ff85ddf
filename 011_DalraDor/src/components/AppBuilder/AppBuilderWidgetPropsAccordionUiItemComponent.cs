/*
 * Builds one App Builder accordion item from a label, an optional icon, tooltip and identifier,
 * and a list of widgets. Unset text inputs become null. Widgets pass through a null-and-validity
 * filter, with a warning if any are skipped. A second warning flags an item left with no widgets,
 * but the item is still output in that case. The component is marked obsolete and hidden in the
 * toolbar, but it keeps its full solve logic.
 */
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DalraDor.Components.AppBuilder
{
  [Obsolete("This component is obsolete.")]
  public class OBSOLETE_260512_AppBuilderWidgetPropsAccordionUiItemComponent : AppBuilderBaseComponent
  {
    public OBSOLETE_260512_AppBuilderWidgetPropsAccordionUiItemComponent()
      : base("Single Accordion Widget", "SingleAccordion", "Create an App Builder single accordion widget from a list of widgets.")
    { }

    public override Guid ComponentGuid => new Guid("05303CCD-1FF2-4C02-A2D4-853E74D93CB6");

    /// <summary>
    /// Hidden exposure keeps the component out of the Grasshopper toolbar.
    /// </summary>
    public override GH_Exposure Exposure => GH_Exposure.hidden;

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddTextParameter("Label", "L", "The label of the accordion item.", GH_ParamAccess.item);
      pManager.AddTextParameter("Icon", "I", "An icon name. See list of icons in the documentation.", GH_ParamAccess.item);
      // Only Label and Widgets stay required. Each Optional flag is set by index right after its
      // parameter is added, so the indices must follow the registration order.
      pManager[1].Optional = true;
      pManager.AddTextParameter("Tooltip", "T", "Optional tooltip.", GH_ParamAccess.item);
      pManager[2].Optional = true;
      pManager.AddTextParameter("Value", "V", "Optional unique identifier for the accordion item.", GH_ParamAccess.item);
      pManager[3].Optional = true;
      pManager.AddParameter(
        new AppBuilderWidgetGenericParam(),
        "Widgets", "W",
        "A list of widgets to include in the accordion.",
        GH_ParamAccess.list);
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(
        new AppBuilderWidgetPropsAccordionUiItemParam(),
        "Widget", "W",
        "A single accordion widget that can be used alone or as one item of a multiple accordion widget.",
        GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      GH_String inputLabel = null;
      var label = DA.GetData(0, ref inputLabel) ? inputLabel.Value : null;

      GH_String inputIcon = null;
      var icon = DA.GetData(1, ref inputIcon) ? inputIcon.Value : null;

      GH_String inputTooltip = null;
      var tooltip = DA.GetData(2, ref inputTooltip) ? inputTooltip.Value : null;
      
      GH_String inputValue = null;
      var value = DA.GetData(3, ref inputValue) ? inputValue.Value : null;

      List<AppBuilderWidgetGenericGoo> inputWidgets = new List<AppBuilderWidgetGenericGoo>();
      List<AppBuilderWidgetGeneric> widgets = new List<AppBuilderWidgetGeneric>();
      // Null or invalid widgets are skipped after a single warning, so only valid widget models
      // reach the item.
      if (DA.GetDataList(4, inputWidgets))
      {
        if (!inputWidgets.All(w => w != null && w.IsValid))
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Some widgets are invalid and will be skipped.");
        widgets = inputWidgets.Where(w => w != null && w.IsValid).Select(w => w.Value).ToList();
      }

      // Warns when nothing is left, for instance when every supplied widget was invalid; the item
      // is still built with an empty Widgets list.
      if (widgets == null || widgets.Count == 0)
        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "The accordion item is empty, no widgets defined.");

      var outputGoo = new AppBuilderWidgetPropsAccordionUiItemGoo();

      // The label input is stored in the model's Name property.
      outputGoo.Value = new AppBuilderWidgetPropsAccordionUiItem
      {
        Name = label,
        Icon = icon,
        Tooltip = tooltip,
        Value = value,
        Widgets = widgets,
      };

      DA.SetData(0, outputGoo);
    }

    protected override System.Drawing.Bitmap Icon => Properties.Resources.AppBuilder_SingleAccordionWidget_24;
  }
}
