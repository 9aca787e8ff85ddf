/*
 * Assembles an area chart widget from a name, a chart type, a line style, a plot settings object
 * and a chart data set. The constructor attaches choice lists to the Type and Style inputs.
 * SolveInstance reads the inputs by index, parses the two texts into enum values, and stops with
 * an error if plot settings or the data set are missing. The finished widget wraps a properties
 * object that holds all five values.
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
	/// Component which outputs a App Builder area chart widget element.
	/// </summary>
	public class AppBuilderWidgetAreaChartComponent : AppBuilderBaseChartComponent
    {
        /// <summary>
        /// Public constructor
        /// </summary>
        public AppBuilderWidgetAreaChartComponent()
			: base("Area Chart Widget", "AreaChartWidget", "Create an App Builder area chart widget from a list of properties and a chart data set.")
        {
            // Add value lists
            AddValueListOptions(1, new List<string>() {
                "default",
                "stacked",
                "percent",
                "split"
            });
            // Index 2 is the Style input. These seven strings are the line interpolation styles
            // that the Style text is parsed from.
            AddValueListOptions(2, new List<string>() {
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
        public override Guid ComponentGuid => new Guid("6AD764F9-E2FD-4EB4-88ED-31D43A25592F");

        /// <inheritdoc/>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // The order here, 0 Name, 1 Type, 2 Style, 3 Plot Settings, 4 Data Set, is the order
            // that SolveInstance and the value lists above rely on.
            pManager.AddTextParameter("Name",
              "N",
              "The widget's name.", GH_ParamAccess.item);
            pManager.AddTextParameter("Type",
              "T",
              "The type of the chart. Read more about the different types in the documentation.", GH_ParamAccess.item, "default");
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
            // Only Name is optional. Type and Style have text defaults, while Plot Settings and
            // Data Set have none and are checked in SolveInstance.
            pManager[0].Optional = true;
        }

        /// <inheritdoc/>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new AppBuilderWidgetAreaChartParam(),
              "Widget",
              "W",
              "The area chart widget.", GH_ParamAccess.item);
        }

        /// <inheritdoc/>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_String nameGoo = null;
            string name = DA.GetData(0, ref nameGoo) ? nameGoo.Value : null;
            GH_String typeGoo = null;
            string type = DA.GetData(1, ref typeGoo) ? typeGoo.Value : null;
            // Empty or missing Type text falls back to Default, which matches the registered
            // "default". Other text, such as "stacked", goes through JsonUtils.Parse.
            AppBuilderAreaChartTypeEnum props_type = !string.IsNullOrEmpty(type) ? JsonUtils.Parse<AppBuilderAreaChartTypeEnum>(type) : AppBuilderAreaChartTypeEnum.Default;
            GH_String styleGoo = null;
            string style = DA.GetData(2, ref styleGoo) ? styleGoo.Value : null;
            // Style follows the same rule as Type, falling back to Monotone, which matches the
            // registered default "monotone".
            AppBuilderAreaChartStyleEnum props_style = !string.IsNullOrEmpty(style) ? JsonUtils.Parse<AppBuilderAreaChartStyleEnum>(style) : AppBuilderAreaChartStyleEnum.Monotone;
            AppBuilderChartPlotSettingsGoo plotSettingsGoo = null;
            // No plot settings are built here when none arrive. A missing input or a goo holding
            // null both give null, and the guard below ends the solve with an error.
            var plotSettings = DA.GetData(3, ref plotSettingsGoo) ? plotSettingsGoo.Value : null;
            if (plotSettings == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "No valid plot settings could be found.");
                return;
            }
            AppBuilderChartDataSetGoo dataSetGoo = null;
            var data = DA.GetData(4, ref dataSetGoo) ? dataSetGoo.Value : null;
            // The data set is checked only after plot settings, so when both are missing only the
            // plot settings error is reported.
            if (data == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "No valid data set could be found.");
                return;
            }

            // Create areaChart widget element
            AppBuilderWidgetAreaChartGoo lineChartGoo = new AppBuilderWidgetAreaChartGoo();
            // The name may still be null here, because input 0 is optional and has no default.
            lineChartGoo.Value = new AppBuilderWidgetAreaChart
            {
                Properties = new AppBuilderWidgetPropsAreaChart() { Name = name, Type = props_type, Style = props_style, PlotSettings = plotSettings, Data = data }
            };
            DA.SetData(0, lineChartGoo);
        }
    }
}
