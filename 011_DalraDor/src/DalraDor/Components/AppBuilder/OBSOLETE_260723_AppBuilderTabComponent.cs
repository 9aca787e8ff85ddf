/*
 * Creates an App Builder tab from a name, an optional icon, an optional tooltip and a list of
 * widgets. It uses fixed input and output params instead of the template-param pattern, and the
 * Obsolete attribute points users to a newer Tab component. SolveInstance reads each input
 * directly, drops invalid widgets, warns when none remain, and outputs a single tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;

namespace DalraDor.Components.AppBuilder
{
  [Obsolete("This component is obsolete. Please use the new \"Tab\" component instead.")]
  public class OBSOLETE_260723_AppBuilderTabComponent : AppBuilderBaseComponent
  {
    public OBSOLETE_260723_AppBuilderTabComponent() : base("Tab", "Tab", "Create a tab for an App Builder application container, including a list of widgets.")
    {
    }

    public override Guid ComponentGuid => new Guid("D6B5D671-0C5A-46AD-95E1-B81B0EB8B8E3");

    /// <summary>
    /// Hidden exposure keeps the component off the toolbar, while existing definitions that
    /// reference its ComponentGuid can still load it.
    /// </summary>
    public override GH_Exposure Exposure => GH_Exposure.hidden;

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddTextParameter("Name", "N", "A name for the tab.", GH_ParamAccess.item);
      pManager.AddTextParameter("Icon", "I", "An icon name. See list of icons in the documentation.", GH_ParamAccess.item);
      pManager.AddTextParameter("Tooltip", "T", "Optional tooltip.", GH_ParamAccess.item);
      pManager.AddParameter(new AppBuilderWidgetGenericParam(), "Widgets", "W", "A list of widgets to include in the tab.", GH_ParamAccess.list);

      // Indices 1 to 3 are Icon, Tooltip and Widgets, so Name at index 0 is the only required
      // input.
      pManager[1].Optional = true;
      pManager[2].Optional = true;
      pManager[3].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(new AppBuilderTabParam(), "Tab", "T", "A tab that can be included in a web application container.", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      GH_String name = null;
      // Each text field becomes null when its input supplies nothing, and that null is passed
      // straight into the tab.
      string nameStr = DA.GetData(0, ref name) ? name.Value : null;

      GH_String icon = null;
      string iconStr = DA.GetData(1, ref icon) ? icon.Value : null;

      GH_String tooltip = null;
      string tooltipStr = DA.GetData(2, ref tooltip) ? tooltip.Value : null;

      var widgetGoos = new List<AppBuilderWidgetGenericGoo>();
      var widgets = new List<AppBuilderWidgetGeneric>();

      // Only valid, non-null widgets are kept, and a single warning is raised if any were dropped.
      if (DA.GetDataList(3, widgetGoos))
      {
        if (!widgetGoos.All(w => w != null && w.IsValid))
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Some widgets are invalid and will be skipped.");

        widgets = widgetGoos
          .Where(w => w != null && w.IsValid)
          .Select(w => w.Value)
          .ToList();
      }

      // A tab with no widgets is still built and output; the missing widgets only produce a
      // warning.
      if (widgets == null || widgets.Count == 0)
        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "The tab is empty, no widgets defined.");

      AppBuilderTabGoo tab = new AppBuilderTabGoo();
      tab.Value = new AppBuilderTab
      {
        Name = nameStr,
        Icon = iconStr,
        Tooltip = tooltipStr,
        Widgets = widgets,
      };

      DA.SetData(0, tab);
    }
  }
}
