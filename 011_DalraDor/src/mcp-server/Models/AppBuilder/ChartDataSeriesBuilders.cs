using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace DalraDor.Components.AppBuilder
{
  /// <summary>
  /// This component creates a chart data series.
  /// </summary>
  public class AppBuilderChartDataSeriesComponent : AppBuilderBaseChartMiscComponent
  {
    /// <summary>
    /// Initializes a new instance of the AppBuilderChartDataSeriesComponent class.
    /// </summary>
    public AppBuilderChartDataSeriesComponent()
      : base(
          "Chart Data Series",
          "ChartDataSeries",
          "Create a single data series to be plotted in an App Builder line, area or bar chart widget."
        ) { }

    /// <summary>
    /// Gets the unique ID for this component. Do not change this ID after release.
    /// </summary>
    public override Guid ComponentGuid => new("{2F5285F0-AD8A-4C23-A96D-89695A0A2A9E}");

    /// <summary>
    /// Registers all the input parameters for this component.
    /// </summary>
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddTextParameter(
        "Name",
        "N",
        "The data series' name.",
        GH_ParamAccess.item
      );
      pManager.AddColourParameter(
        "Color",
        "C",
        "The color to be used for this data series.",
        GH_ParamAccess.item
      );
      pManager.AddNumberParameter(
        "Values",
        "V",
        "A series of numbers to plot in the chart.",
        GH_ParamAccess.list
      );
    }

    /// <summary>
    /// Registers all the output parameters for this component.
    /// </summary>
    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(
        new ParameterComponents.AppBuilder.AppBuilderChartDataSeriesParam(),
        "Data series",
        "S",
        "The data series.",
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
      GH_String nameGoo = null;
      string name = DA.GetData(0, ref nameGoo) ? nameGoo.Value : null;
      if (string.IsNullOrEmpty(name))
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Provide a valid name.");
        return;
      }

      GH_Colour colorGoo = null;
      if (!DA.GetData(1, ref colorGoo) || !colorGoo.IsValid)
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Provide a valid color.");
        return;
      }
      var color = colorGoo.Value;

      var valueGoos = new List<GH_Number>();
      if (!DA.GetDataList(2, valueGoos))
        return;

      if (!valueGoos.All(w => w != null && w.IsValid))
        AddRuntimeMessage(
          GH_RuntimeMessageLevel.Warning,
          "Some values are invalid and will be skipped."
        );

      var values = valueGoos.Where(w => w != null && w.IsValid).Select(w => w.Value).ToList();
      if (values.Count == 0)
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "The list of valid values is empty.");
        return;
      }

      DA.SetData(
        0,
        new Goos.AppBuilder.AppBuilderChartDataSeriesGoo()
        {
          Value = new()
          {
            Name = name,
            Color = ToRgbaColor(color),
            Values = values,
          },
        }
      );
    }
  }
}
