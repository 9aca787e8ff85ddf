using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace DalraDor.Components.AppBuilder
{
  /// <summary>
  /// This component creates a chart data set.
  /// </summary>
  public class AppBuilderChartDataSetComponent : AppBuilderBaseChartMiscComponent
  {
    /// <summary>
    /// Initializes a new instance of the AppBuilderChartDataSetComponent class.
    /// </summary>
    public AppBuilderChartDataSetComponent()
      : base(
          "Chart Data Set",
          "ChartDataSet",
          "Combine a list of keys and a list of series to create an App Builder chart data set."
        ) { }

    /// <summary>
    /// Gets the unique ID for this component. Do not change this ID after release.
    /// </summary>
    public override Guid ComponentGuid => new("{3BC67007-4227-448D-9032-B05F78B9E0FB}");

    /// <summary>
    /// Registers all the input parameters for this component.
    /// </summary>
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddTextParameter(
        "Keys",
        "K",
        "A list of keys defining the chart’s x-axis.",
        GH_ParamAccess.list
      );
      pManager.AddParameter(
        new ParameterComponents.AppBuilder.AppBuilderChartDataSeriesParam(),
        "Series",
        "S",
        "A list of data series to plot in the chart. Each series contains a list of values corresponding to the Keys input.",
        GH_ParamAccess.list
      );
    }

    /// <summary>
    /// Registers all the output parameters for this component.
    /// </summary>
    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(
        new ParameterComponents.AppBuilder.AppBuilderChartDataSetParam(),
        "Data set",
        "D",
        "The data set.",
        GH_ParamAccess.item
      );
    }

    /// <summary>
    /// This is the method that actually does the work.
    /// </summary>
    /// <returns>True if solution process is successful, false otherwise.</returns>
    /// <param name="DA">Is inherited from GH_ActiveObject.SolveInstance(IGH_DataAccess DA).</param>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      var keyGoos = new List<GH_String>();
      if (!DA.GetDataList(0, keyGoos))
        return;

      if (!keyGoos.All(w => w != null && w.IsValid))
        AddRuntimeMessage(
          GH_RuntimeMessageLevel.Warning,
          "Some keys are invalid and will be skipped."
        );

      var keys = keyGoos.Where(w => w != null && w.IsValid).Select(w => w.Value).ToList();
      if (keys.Count == 0)
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "The list of valid keys is empty.");
        return;
      }

      var seriesGoos = new List<Goos.AppBuilder.AppBuilderChartDataSeriesGoo>();
      if (!DA.GetDataList(1, seriesGoos))
        return;

      if (!seriesGoos.All(w => w != null && w.IsValid))
        AddRuntimeMessage(
          GH_RuntimeMessageLevel.Warning,
          "Some data series are invalid and will be skipped."
        );

      var series = seriesGoos.Where(w => w != null && w.IsValid).Select(w => w.Value).ToList();
      if (series.Count == 0)
      {
        AddRuntimeMessage(
          GH_RuntimeMessageLevel.Error,
          "The list of valid data series is empty."
        );
        return;
      }

      foreach (var item in series)
      {
        if (item.Values.Count != keys.Count)
        {
          AddRuntimeMessage(
            GH_RuntimeMessageLevel.Warning,
            "The data series and list of keys have varying numbers of items. The shortest list will be used for plotting."
          );
          break;
        }
      }

      DA.SetData(
        0,
        new Goos.AppBuilder.AppBuilderChartDataSetGoo()
        {
          Value = new()
          {
            Keys = keys,
            Series = series,
          },
        }
      );
    }
  }
}
