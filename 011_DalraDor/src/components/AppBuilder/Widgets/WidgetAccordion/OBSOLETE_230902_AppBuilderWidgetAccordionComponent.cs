/*
 * Builds one accordion-style widget from a list of parameter and export references and outputs it
 * as a single goo. Null or invalid references are dropped with a warning, and the rest are
 * duplicated. When PreserveOrdering is on, the references are renumbered from the component's
 * canvas position and sorted. They are then split into parameter and export lists.
 * PreserveOrdering is toggled from the context menu, which re-solves the component, and it is
 * saved and restored through Write and Read. The class is marked obsolete and hidden from the
 * toolbar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using DalraDor.ContextMenu;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;
using System.Windows.Forms;

namespace DalraDor.Components.AppBuilder
{
  /// <summary>
  /// Component for defining a parameter widget for the AppBuilder.
  /// </summary>
  [Obsolete("This component is obsolete. Please use an \"Accordion Widget\" component instead.")]
  public class OBSOLETE_250902_AppBuilderWidgetAccordionComponent : AppBuilderBaseComponent
  {
    /// <summary>
    /// Defaults to true, so existing components without a saved value keep list ordering.
    /// </summary>
    private bool PreserveOrdering { get; set; } = true;

    public OBSOLETE_250902_AppBuilderWidgetAccordionComponent()
    : base("Parameter Widget", "ParamWidget", "Create an App Builder parameter widget from a list of parameters.")
    { }

    public override Guid ComponentGuid => new("EB827BCE-067B-4D3D-9467-843B9D59221F");

    public override GH_Exposure Exposure => GH_Exposure.hidden;

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddParameter(new AppBuilderParameterRefParam(), "Parameters and Exports", "PE", "A list of parameters and exports to include in the widget.", GH_ParamAccess.list);
      pManager[0].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(new AppBuilderWidgetAccordionParam(), "Widget", "W", "A parameter widget that can be included in a tab or directly in a container for the web application.", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      List<AppBuilderParameterRefGoo> widgetParamList = new();
      // Stays null when GetDataList fails, for example with nothing connected, which leads to the
      // empty-widget error below.
      List<AppBuilderParameterRef> widgetList = null;

      if (DA.GetDataList(0, widgetParamList))
      {
        if (!widgetParamList.All(p => p != null && p.IsValid))
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Some parameter references are invalid and will be skipped.");
        // Values come from Duplicate() rather than the incoming goo, so the ReOrder calls below
        // act on the duplicates' values.
        widgetList = widgetParamList.Where(p => p != null && p.IsValid).Select(t => ((AppBuilderParameterRefGoo)t.Duplicate()).Value).ToList();
      }

      // An unconnected input and a list whose entries are all invalid both end here, with no
      // output set.
      if (widgetList == null || widgetList.Count == 0)
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "The widget is empty, no parameter or export references defined.");
        return;
      }

      // For example, Bounds.Y = 312.7 truncates to 312, so three refs get ReOrder(312),
      // ReOrder(313) and ReOrder(314). The list is then sorted by Overrides.Order, and OrderBy
      // keeps ties in input order.
      if (PreserveOrdering && widgetList != null)
      {
        // Reorder the widgets based on the order in the list (use the component bounding box Y position as offset)
        var offset = (int)Attributes.Bounds.Y;
        for (int i = 0; i < widgetList.Count; i++)
        {
          widgetList[i].ReOrder(offset + i);
        }
        widgetList = widgetList.OrderBy(p => p.Overrides.Order).ToList();
      }

      // Each reference lands in exactly one list: plain parameters stay as they are, and export
      // references are converted with ToExportRef.
      var ParameterList = widgetList?.Where(p => !p.IsExportReference).ToList();
      var ExportList = widgetList?.Where(p => p.IsExportReference).Select(p => p.ToExportRef()).ToList();

      // If both lists are empty, we cannot create a widget
      if (ParameterList.Count == 0 && ExportList.Count == 0)
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "The widget is empty, no parameter or export references defined.");
        return;
      }

      // Both lists go into the accordion properties as they are, even if one of them is empty.
      AppBuilderWidgetAccordionGoo goo = new AppBuilderWidgetAccordionGoo();
      goo.Value = new AppBuilderWidgetAccordion()
      {
        Properties = new AppBuilderWidgetPropsAccordion()
        {
          Parameters = ParameterList,
          Exports = ExportList
        }
      };

      DA.SetData(0, goo);
    }

    protected override System.Drawing.Bitmap Icon => Properties.Resources.AppBuilder_ParameterWidget_24;

    public override bool Write(GH_IO.Serialization.GH_IWriter writer)
    {
      // The flag is written before the base state so it travels with the component in saved
      // documents.
      writer.SetBoolean("PreserveOrdering", PreserveOrdering);
      return base.Write(writer);
    }

    public override bool Read(GH_IO.Serialization.GH_IReader reader)
    {
      // Files without the key leave PreserveOrdering at its default of true.
      if (reader.ItemExists("PreserveOrdering"))
        PreserveOrdering = reader.GetBoolean("PreserveOrdering");
      return base.Read(reader);
    }
    public override void AppendAdditionalMenuItems(ToolStripDropDown main_menu)
    {
      base.AppendAdditionalMenuItems(main_menu);

      main_menu.AddSeparator();
      // This is a checkable item that shows the current flag.
      main_menu.AddButton("Preserve list ordering",
        (sender, e) =>
        {
          PreserveOrdering = !PreserveOrdering;
          // Expiring the solution recomputes the widget so the output reflects the new ordering
          // mode at once.
          ExpireSolution(true);
        },
        "Preserve the order of the parameters in the list when creating the widget.",
        true,
        PreserveOrdering
      );
      main_menu.AddSeparator();
      main_menu.AddHelpButton("https://help.elvidex.com/doc/build-parameter-widget", null);
    }
  }
}
