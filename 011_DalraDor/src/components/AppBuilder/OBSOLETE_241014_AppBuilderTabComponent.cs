/*
 * Builds a tab model from a name, an optional icon name and an optional list of widgets.
 * SolveInstance reads the two texts with a null fallback, keeps only the non-null, valid widget
 * goos and unwraps their models, then emits one tab goo. Remarks flag dropped widgets and an empty
 * tab, but the tab is produced in every case.
 */
using Grasshopper.Kernel;
using DalraDor.ParameterComponents.AppBuilder;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalraDor.Components.AppBuilder
{
  [Obsolete("This component is obsolete. Please use the latest \"Tab\" component instead.")]
  public class OBSOLETE_241014_AppBuilderTabComponent : AppBuilderBaseComponent
  {
    public OBSOLETE_241014_AppBuilderTabComponent()
      : base(
      "Tab",
      "Tab",
      "Create a tab for an App Builder application container, including a list of widgets."
    ) { }

    public override Guid ComponentGuid => new Guid("3D02ABDB-CADA-48E4-91C3-548F088683FD");
    public override GH_Exposure Exposure => GH_Exposure.hidden;

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddTextParameter(
        "Name",
        "N",
        "A name for the tab.",
        GH_ParamAccess.item
      );

      pManager.AddTextParameter(
        "Icon",
        "I",
        "An icon name. See list of icons in the documentation.",
        GH_ParamAccess.item
      );

      pManager.AddParameter(
        new AppBuilderWidgetGenericParam(),
        "Widgets",
        "W",
        "A list of widgets to include in the tab.",
        GH_ParamAccess.list
      );

      // Icon and Widgets are optional, while Name is left required.
      pManager[1].Optional = true;
      pManager[2].Optional = true;
    }
    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(new AppBuilderTabParam(), "Tab", "T", "A tab that can be included in a web application container.", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // Collect input data
      Grasshopper.Kernel.Types.GH_String GH_Name = null;
      string name = DA.GetData(0, ref GH_Name) ? GH_Name.Value : null;
      Grasshopper.Kernel.Types.GH_String GH_Icon = null;
      string icon = DA.GetData(1, ref GH_Icon) ? GH_Icon.Value : null;
      List<Goos.AppBuilder.AppBuilderWidgetGenericGoo> widgets = [];
      List<Models.AppBuilder.AppBuilderWidgetGeneric> widgetList = [];
      // When the widget input has no data, widgetList stays an empty list and the empty-tab remark
      // follows.
      if (DA.GetDataList(2, widgets))
      {
        // A single null or invalid entry is enough for the remark. For example, 3 widgets with 1
        // invalid gives the remark and 2 widgets in the tab.
        if (!widgets.All(w => w != null && w.IsValid))
          AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Some widgets are invalid and will be skipped.");

        // The filter repeats the check above, so only valid goos are unwrapped to models.
        widgetList = widgets.Where(w => w != null && w.IsValid).Select(w => w.Value).ToList();
      }
      // Fires both when the input is missing and when every entry was dropped.
      if (widgetList == null || widgetList.Count == 0)
        AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "The tab is empty, no widgets defined.");

      // Create tab
      Goos.AppBuilder.AppBuilderTabGoo GH_Tab = new();
      // A missing icon is stored as null on the tab.
      GH_Tab.Value = new()
      {
        Name = name,
        Icon = icon,
        Widgets = widgetList
      };

      // Set output data
      DA.SetData(0, GH_Tab);
    }

    protected override System.Drawing.Bitmap Icon => Properties.Resources.AppBuilder_Tab_24;
  }
}
