/*
 * Assembles a line chart widget from a name, a line style, a plot settings object and a chart data
 * set. It follows the same path as the area chart component but without a chart type input, so
 * every later input index is one lower. SolveInstance parses the style text, requires both plot
 * settings and data, and wraps everything in a properties object on the output widget.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ElviDex.SDK.Util;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;

namespace DalraDor.Components.AppBuilder
{
    /// <summary>
	/// Component which outputs a App Builder line chart widget element.
	/// </summary>
	public class AppBuilderWidgetLineChartComponent : AppBuilderBaseChartComponent
    {
        /// <summary>
        /// Public constructor
        /// </summary>
        public AppBuilderWidgetLineChartComponent()
			: base("Line Chart Widget", "LineChartWidget", "Create an App Builder line chart widget from a list of properties and a chart data set.")
        {
            // Add value lists
            AddValueListOptions(1, new List<string>() {
                "monotone",
                "bump",
                "linear",
                "natural",
                "step",
                "stepBefore",
                "stepAfter"
            });
        }

        /// <inheritdoc/>
        public override Guid ComponentGuid => new Guid("30538AEF-BF50-496A-9D44-11BAAD27FD83");

        /// <inheritdoc/>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // The order here is 0 Name, 1 Style, 2 Plot Settings, 3 Data Set. The value list added
            // in the constructor at index 1 depends on Style staying second.
            pManager.AddTextParameter("Name",
              "N",
              "The widget's name.", GH_ParamAccess.item);
            pManager.AddTextParameter("Style",
              "S",
              "The style of the plot lines.", GH_ParamAccess.item, "monotone");
            pManager.AddParameter(new AppBuilderChartPlotSettingsParam(),
              "Plot Settings",
              "P",
              "The chart's plot settings.", GH_ParamAccess.item);
            pManager.AddParameter(new AppBuilderChartDataSetParam(),
              "Data Set",
              "D",
              "The data set to be displayed.", GH_ParamAccess.item);
            // Only Name is optional. Style has a default, and the other two inputs are required by
            // the null checks in SolveInstance.
            pManager[0].Optional = true;
        }

        /// <inheritdoc/>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new AppBuilderWidgetLineChartParam(),
              "Widget",
              "W",
              "The line chart widget.", GH_ParamAccess.item);
        }

        /// <inheritdoc/>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_String nameGoo = null;
            string name = DA.GetData(0, ref nameGoo) ? nameGoo.Value : null;
            GH_String styleGoo = null;
            string style = DA.GetData(1, ref styleGoo) ? styleGoo.Value : null;
            // Missing or empty style text gives Monotone, which matches the registered default.
            // Any other text, such as "step", is passed to JsonUtils.Parse.
            AppBuilderLineChartStyleEnum props_style = !string.IsNullOrEmpty(style) ? JsonUtils.Parse<AppBuilderLineChartStyleEnum>(style) : AppBuilderLineChartStyleEnum.Monotone;
            AppBuilderChartPlotSettingsGoo plotSettingsGoo = null;
            // Plot settings are read from index 2 here, whereas the area chart reads them from
            // index 3, because this component has no Type input.
            var plotSettings = DA.GetData(2, ref plotSettingsGoo) ? plotSettingsGoo.Value : null;
            if (plotSettings == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "No valid plot settings could be found.");
                return;
            }
            AppBuilderChartDataSetGoo dataSetGoo = null;
            // Both required inputs are checked one at a time, so only the first missing one is
            // reported per solve.
            var data = DA.GetData(3, ref dataSetGoo) ? dataSetGoo.Value : null;
            if (data == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "No valid data set could be found.");
                return;
            }

            // Create lineChart widget element
            AppBuilderWidgetLineChartGoo lineChartGoo = new AppBuilderWidgetLineChartGoo();
            // The name may be null because its input is optional and has no default.
            lineChartGoo.Value = new AppBuilderWidgetLineChart
            {
                Properties = new AppBuilderWidgetPropsLineChart() { Name = name, Style = props_style, PlotSettings = plotSettings, Data = data }
            };
            DA.SetData(0, lineChartGoo);
        }
    }
}
