/*
 * Builds an accordion widget from optional lists of parameter references and export references,
 * and outputs it wrapped in a widget goo. Each list is read separately; null or invalid goos are
 * dropped with a warning, and their models go into the widget's properties. A widget with neither
 * parameters nor exports only raises a warning and is still output.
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
  /// Grasshopper Component Class used to build an accordion widget (contains parameter and/or export components) for the App Builder.
  /// </summary>
  public class AppBuilderBuildWidgetAccordionComponent : AppBuilderBaseComponent
  {
    /// <summary>
    /// Create an instance of the component
    /// </summary>
    public AppBuilderBuildWidgetAccordionComponent() : base(
      "Build Parameter Widget",
      "BuildParamWidget",
      @"Build a parameter widget from a list of parameters.")
    {
    }

    /// <inheritdoc/>
    public override Guid ComponentGuid => new Guid("1928B64F-F081-4895-897D-A05389C6BA93");

    /// <inheritdoc/>
    public override GH_Exposure Exposure => GH_Exposure.secondary;

    /// <inheritdoc/>
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      // List access lets several parameter references be collected into a single widget.
      pManager.AddParameter(
        new AppBuilderParameterRefParam(),
        "Parameters",
        "P",
        "A list of parameters to include in the widget.",
        GH_ParamAccess.list);
      pManager.AddParameter(
        new AppBuilderExportRefParam(),
        "Exports",
        "E",
        "A list of exports to include in the widget.",
        GH_ParamAccess.list);

      // Both inputs are optional, so a widget may hold only parameters, only exports or neither.
      pManager[0].Optional = true;
      pManager[1].Optional = true;
    }

    /// <inheritdoc/>
    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(
        new AppBuilderWidgetAccordionParam(),
        "Widget",
        "W",
        "A parameter widget that can be included in a tab or directly in a container for the web application.",
        GH_ParamAccess.item);
    }

    /// <inheritdoc/>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // Get parameters
      var list_parameters = new List<AppBuilderParameterRefGoo>();
      // Stays null when the input has no data, so the widget's Parameters property is null rather
      // than an empty list in that case.
      List<AppBuilderParameterRef> inputParameters = null;
      if (DA.GetDataList(0, list_parameters))
      {
        // For [valid, null] this warns once and the next step keeps one parameter reference.
        if (!list_parameters.All(p => p != null && p.IsValid))
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Some parameter references are invalid and will be skipped.");
        }

        // Convert from list of goo to list of model
        inputParameters = list_parameters
          .Where(p => p != null && p.IsValid)
          .Select(t => t.Value).ToList();
      }
      // Get exports
      var list_exports = new List<AppBuilderExportRefGoo>();
      // Like the parameter list, this stays null when the Exports input collects nothing.
      List<AppBuilderExportRef> inputExports = null;
      if (DA.GetDataList(1, list_exports))
      {
        if (!list_exports.All(e => e != null && e.IsValid))
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Some export references are invalid and will be skipped.");
        }

        // Convert from list of goo to list of model
        inputExports = list_exports
          .Where(e => e != null && e.IsValid)
          .Select(t => t.Value).ToList();
      }

      // Check for logic
      if ((inputParameters == null || inputParameters.Count == 0) && (inputExports == null || inputExports.Count == 0))
      {
        // Raised only when both lists are null or empty; for example, no parameters plus one valid
        // export gives no warning.
        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "The widget is empty, no parameter or export references defined.");
      }

      // Prepare output models & assign them all values
      var output = new AppBuilderWidgetAccordionGoo();
      var widget = new AppBuilderWidgetAccordion();
      // Both lists are stored as built above, so either may be null or empty in the output.
      var widgetProps = new AppBuilderWidgetPropsAccordion()
      {
        Parameters = inputParameters,
        Exports = inputExports
      };
      widget.Properties = widgetProps;
      // The goo wraps the widget so it can pass through a widget parameter to a tab or container.
      output.Value = widget;

      // Set output data
      DA.SetData(0, output);
    }
  }
}
