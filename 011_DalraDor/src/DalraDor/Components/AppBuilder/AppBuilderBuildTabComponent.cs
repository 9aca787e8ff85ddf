/*
 * Builds a tab model from a name, an optional icon name and an optional list of widgets, and
 * outputs it wrapped in a tab goo. The icon name is checked against the preset icon enum, and null
 * or invalid widget goos are dropped before their models are copied into the tab. Each problem
 * adds a warning but never stops the solve, so a tab is output even with an unknown icon or no
 * widgets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using ElviDex.SDK.Util;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;

namespace DalraDor.Components.AppBuilder
{
  /// <summary>
  /// Grasshopper Component Class used to build a tab for the App Builder.
  /// </summary>
  public class AppBuilderBuildTabComponent : AppBuilderBaseComponent
  {
    /// <summary>
    /// Create an instance of the component
    /// </summary>
    public AppBuilderBuildTabComponent() : base(
      "Build Tab",
      "BuildTab",
      @"Build a tab for a web application container, including a list of widgets.")
    {
    }

    /// <inheritdoc/>
    public override Guid ComponentGuid => new Guid("3D02ABDB-CADA-48E4-91C3-548F088683FD");

    /// <inheritdoc/>
    public override GH_Exposure Exposure => GH_Exposure.primary;

    /// <inheritdoc/>
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      // Name is the only required input: Grasshopper skips the solve when a required input
      // collects no data.
      pManager.AddTextParameter(
        "Name",
        "N",
        "A name for the tab.",
        GH_ParamAccess.item);
      pManager.AddTextParameter(
        "Icon",
        "I",
        "An icon name. See list of preset icons.",
        GH_ParamAccess.item);
      // List access hands SolveInstance the whole widget list in one call, so every widget lands
      // in the same tab.
      pManager.AddParameter(
        new AppBuilderWidgetGenericParam(),
        "Widgets",
        "W",
        "A list of widgets to include in the tab.",
        GH_ParamAccess.list);

      // Marking Icon and Widgets optional lets the tab be built from a name alone.
      pManager[1].Optional = true;
      pManager[2].Optional = true;
    }

    /// <inheritdoc/>
    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(
        new AppBuilderTabParam(),
        "Tab",
        "T",
        "A tab that can be included in a web application container.",
        GH_ParamAccess.item);
    }

    /// <inheritdoc/>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // Get inputs and copy to local variables
      string varName = null;
      DA.GetData(0, ref varName);
      string varIcon = null;
      // When Icon has no data, varIcon stays null and skips the icon check below.
      DA.GetData(1, ref varIcon);

      // Check for logic
      if (!string.IsNullOrEmpty(varIcon) &&
        JsonUtils.Parse<AppBuilderIconTypeEnum>(varIcon) == AppBuilderIconTypeEnum.Undefined)
      {
        // Only a warning: the unknown icon name is still stored on the tab as typed.
        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "The icon name \"" + varIcon + "\" is not contained in the list of preset icons.");
      }

      // Get widgets
      var list_widgets = new List<AppBuilderWidgetGenericGoo>();
      // Starting with an empty list means the tab receives an empty list, not null, when the
      // Widgets input has no data.
      List<IAppBuilderWidget> inputWidgets = new List<IAppBuilderWidget>();
      if (DA.GetDataList(2, list_widgets))
      {
        // For inputs [valid, null, invalid] this warns once and the next step keeps just the one
        // valid widget.
        if (!list_widgets.All(w => w != null && w.IsValid))
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Some widgets are invalid and will be skipped.");
        }

        // Convert from list of goo to list of model
        inputWidgets = list_widgets
          .Where(w => w != null && w.IsValid)
          .Select(w => w.Value).ToList();
      }

      // Check for logic
      if (inputWidgets == null || inputWidgets.Count == 0)
      {
        // This also fires when every supplied widget was invalid and filtered out.
        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "The tab is empty, no widgets defined.");
      }

      // Prepare output models & assign them all values
      var output = new AppBuilderTabGoo();
      var model = new AppBuilderTab()
      {
        Name = varName,
        Icon = varIcon,
        Widgets = inputWidgets,
      };
      // The goo wraps the model so it can flow through a tab parameter to downstream components.
      output.Value = model;

      // Set output data
      DA.SetData(0, output);
    }
  }
}
