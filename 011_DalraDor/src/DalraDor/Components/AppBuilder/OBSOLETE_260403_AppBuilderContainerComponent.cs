/*
 * Assembles an App Builder container from a required name plus optional lists of tabs and widgets.
 * Each list is read, null or invalid entries are skipped with a warning, and the remaining values
 * are placed unchanged into a container goo. A missing name stops the solve with an error and no
 * output. Having neither tabs nor widgets only raises a warning, and the container is still
 * produced.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using DalraDor.Models.AppBuilder;
using DalraDor.Goos.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace DalraDor.Components.AppBuilder
{
  /// <summary>
  /// <see cref="AppBuilderBaseComponent"/> which creates an App Builder container.
  /// </summary>
  [Obsolete("This component is obsolete. Please use the new \"Container\" component instead.")]
  public class OBSOLETE_260403_AppBuilderContainerComponent : AppBuilderBaseComponent
  {
    public OBSOLETE_260403_AppBuilderContainerComponent() : base(
      "Container",
      "Container",
      "Create a container for an App Builder application, including a list of tabs and/or widgets.")
    { }

    public override Guid ComponentGuid => new Guid("7DEA51AC-6787-4DCC-9D42-0C2288E883FB");

    public override GH_Exposure Exposure => GH_Exposure.hidden;

    #region Parameters

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      // The name is required: it is not marked optional, and an empty value is rejected in
      // SolveInstance.
      pManager.AddTextParameter("Name", "N", "A name for the container. Use \"left\", \"right\", \"top\" and \"bottom\" to influence the default template.", GH_ParamAccess.item);
      pManager.AddParameter(new AppBuilderTabParam(), "Tabs", "T", "A list of tabs to structure the container.", GH_ParamAccess.list);
      pManager.AddParameter(new AppBuilderWidgetGenericParam(), "Widgets", "W", "A list of widgets to include directly in the container. If tabs are defined, those widgets will be included in all tabs.", GH_ParamAccess.list);

      // Tabs and widgets are optional, so a container may be built with either, both or neither.
      pManager[1].Optional = true;
      pManager[2].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(new AppBuilderContainerParam(), "Container", "C",
        "A container that can be used to build a web application.", GH_ParamAccess.item);
    }

    #endregion

    #region Methods

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      #region Inputs

      GH_String ghName = null;
      string name = DA.GetData(0, ref ghName) ? ghName.Value : null;
      // A null or empty name reports an error and returns early, so output 0 is left unset for
      // this solve.
      if(string.IsNullOrEmpty(name))
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Provide a valid name.");
        return;
      }

      // Get list of tabs
      List<AppBuilderTabGoo> ghTabsGoo = new List<AppBuilderTabGoo>();
      // tabs stays null when nothing is connected. It becomes an empty list when every connected
      // tab is invalid.
      List<AppBuilderTab> tabs = null;
      if (DA.GetDataList(1, ghTabsGoo))
      {
        if (!ghTabsGoo.All(t => t != null && t.IsValid))
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Some tabs are invalid and will be skipped.");
        }

        // Filters out null and invalid goos and keeps the order of the rest.
        tabs = ghTabsGoo.Where(t=>t != null && t.IsValid).Select(t => t.Value).ToList();
      }

      // Get list of widgets
      List<AppBuilderWidgetGenericGoo> ghWidgetsGoo = new List<AppBuilderWidgetGenericGoo>();
      // Same null-versus-empty rule as for tabs: null if nothing is connected, possibly empty if
      // every widget is invalid.
      List<AppBuilderWidgetGeneric> widgets = null;
      if (DA.GetDataList(2, ghWidgetsGoo))
      {
        if (!ghWidgetsGoo.All(w => w != null && w.IsValid))
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Some widgets are invalid and will be skipped.");
        }

        widgets = ghWidgetsGoo.Where(w => w != null && w.IsValid).Select(w => w.Value).ToList();
      }

      // The null check guards the Count access. An empty container is allowed and only triggers a
      // warning.
      if(tabs == null || tabs.Count == 0)
      {
        if(widgets == null || widgets.Count == 0)
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "The container is empty, no tabs or widgets defined.");
        }
      }

      #endregion

      #region Logic

      AppBuilderContainerGoo container = new AppBuilderContainerGoo();
      // Tabs and Widgets are passed through as read, so either may be null or an empty list.
      container.Value = new AppBuilderContainer()
      {
        Name = name,
        Tabs = tabs,
        Widgets = widgets,
      };

      #endregion

      #region Outputs

      DA.SetData(0, container);

      #endregion
    }

    protected override Bitmap Icon => Properties.Resources.AppBuilder_Container_24;

    #endregion
  }
}
