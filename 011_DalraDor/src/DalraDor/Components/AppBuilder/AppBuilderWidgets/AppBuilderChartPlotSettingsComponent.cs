/*
 * Builds one chart plot settings object from seven inputs and emits it on the single output for
 * line, area or bar chart widgets to consume. RegisterInputParams fixes the order of the inputs,
 * and SolveInstance reads them back by those same indices, so the two must be changed together.
 * Each value falls back to a default when its input has no data. The Grid text is turned into an
 * enum value before it is stored.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ElviDex.SDK.Util;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;

namespace DalraDor.Components.AppBuilder
{
    /// <summary>
	/// Component which outputs a App Builder chart plot settings element.
	/// </summary>
	public class AppBuilderChartPlotSettingsComponent : AppBuilderBaseChartMiscComponent
    {
        /// <summary>
        /// Public constructor
        /// </summary>
        public AppBuilderChartPlotSettingsComponent()
			: base("Plot Settings", "PlotSettings", "Define various plot settings for App Builder line, area or bar chart widgets.")
        {
            // Index 4 is the position of the Grid text input registered below. The four strings
            // are the grid choices that the Grid text is parsed from in SolveInstance.
            AddValueListOptions(4, new List<string>() {
                "x",
                "y",
                "xy",
                "none"
            });
        }

        /// <inheritdoc/>
        public override Guid ComponentGuid => new Guid("AB8BE76D-12B5-4F57-913C-18C3708DA818");

        /// <inheritdoc/>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Inputs are registered in the order 0 XAxis, 1 XLabel, 2 YAxis, 3 YLabel, 4 Grid, 5
            // Dots, 6 Legend, and SolveInstance reads each one by that number.
            pManager.AddBooleanParameter("XAxis",
              "XA",
              "Display the x-axis in the chart.", GH_ParamAccess.item, true);
            pManager.AddTextParameter("XLabel",
              "XL",
              "A name for the x-axis (only visible if XAxis is true).", GH_ParamAccess.item);
            pManager.AddBooleanParameter("YAxis",
              "YA",
              "Display the y-axis in the chart.", GH_ParamAccess.item, true);
            pManager.AddTextParameter("YLabel",
              "YL",
              "A name for the y-axis (only visible if YAxis is true).", GH_ParamAccess.item);
            pManager.AddTextParameter("Grid",
              "G",
              "Display grid lines in the horizontal and/or vertical direction.", GH_ParamAccess.item, "x");
            pManager.AddBooleanParameter("Dots",
              "D",
              "Display thick dots on data point in  Area and Line charts.", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("Legend",
              "L",
              "Whether to display a legend with the names of the data series.", GH_ParamAccess.item, false);
            // Only the two label inputs are made optional, because neither has a registered
            // default. Without a label the stored value is null.
            pManager[1].Optional = true;
            pManager[3].Optional = true;
        }

        /// <inheritdoc/>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new AppBuilderChartPlotSettingsParam(),
              "Plot Settings",
              "P",
              "The plot settings object.", GH_ParamAccess.item);
        }

        /// <inheritdoc/>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_Boolean xAxisGoo = null;
            // When GetData finds no data, the fallback repeats the registered default of true, so
            // the result is the same either way. The value is stored as a nullable bool to match
            // the model's property.
            bool? xAxis = DA.GetData(0, ref xAxisGoo) ? xAxisGoo.Value : true;
            GH_String xLabelGoo = null;
            string xLabel = DA.GetData(1, ref xLabelGoo) ? xLabelGoo.Value : null;
            GH_Boolean yAxisGoo = null;
            bool? yAxis = DA.GetData(2, ref yAxisGoo) ? yAxisGoo.Value : true;
            GH_String yLabelGoo = null;
            string yLabel = DA.GetData(3, ref yLabelGoo) ? yLabelGoo.Value : null;
            GH_String gridGoo = null;
            string grid = DA.GetData(4, ref gridGoo) ? gridGoo.Value : null;
            // An empty or missing Grid text falls back to X, which agrees with the registered
            // default "x". Any other text, for example "xy", is handed to JsonUtils.Parse to get
            // the enum value.
            AppBuilderChartGridTypeEnum? grid_Param = !string.IsNullOrEmpty(grid) ? JsonUtils.Parse<AppBuilderChartGridTypeEnum>(grid) : AppBuilderChartGridTypeEnum.X;
            GH_Boolean dotsGoo = null;
            bool? dots = DA.GetData(5, ref dotsGoo) ? dotsGoo.Value : true;
            GH_Boolean legendGoo = null;
            bool? legend = DA.GetData(6, ref legendGoo) ? legendGoo.Value : false;

            // Create plot settings element
            AppBuilderChartPlotSettingsGoo plotSettingsGoo = new AppBuilderChartPlotSettingsGoo();
            plotSettingsGoo.Value = new AppBuilderChartPlotSettings()
            {
                XAxis = xAxis,
                XLabel = xLabel,
                YAxis = yAxis,
                YLabel = yLabel,
                Grid = grid_Param,
                Dots = dots,
                Legend = legend
            };
            // A new model is built on every solve, so the output never shares an instance across
            // solutions.
            DA.SetData(0, plotSettingsGoo);
        }
    }
}
