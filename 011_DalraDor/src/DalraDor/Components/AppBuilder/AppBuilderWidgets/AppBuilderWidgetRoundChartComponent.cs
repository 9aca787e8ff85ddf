/*
 * Assembles a round chart widget, either pie or donut, from a name, a style, labels and legend
 * switches, and a list of round chart data items. SolveInstance reads the single-value inputs with
 * fallbacks and then collects the data list. Invalid items are dropped with a warning, and the
 * solve ends with an error if no valid item is left. The remaining items go into a properties
 * object on the output widget.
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
	/// Component which outputs a App Builder round chart widget element.
	/// </summary>
	public class AppBuilderWidgetRoundChartComponent : AppBuilderBaseChartComponent
    {
        /// <summary>
        /// Public constructor
        /// </summary>
        public AppBuilderWidgetRoundChartComponent()
			: base("Round Chart Widget", "RoundChartWidget", "Create an App Builder round chart widget from a list of properties and round chart data items.")
        {
            // Add value lists
            AddValueListOptions(1, new List<string>() {
                "donut",
                "pie"
            });
        }

        /// <inheritdoc/>
        public override Guid ComponentGuid => new Guid("D8625643-7D0D-44C4-9B3C-B9ACD16C50FB");

        /// <inheritdoc/>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // The inputs are read by position: 0 Name, 1 Style, 2 Labels, 3 Legend, 4 Data. The
            // value list added in the constructor at index 1 belongs to Style.
            pManager.AddTextParameter("Name",
              "N",
              "The widget's name.", GH_ParamAccess.item);
            pManager.AddTextParameter("Style",
              "S",
              "Whether to use a “pie” or “donut” chart.", GH_ParamAccess.item, "donut");
            pManager.AddBooleanParameter("Labels",
              "L",
              "Whether to display labels with values around the chart.", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("Legend",
              "Ld",
              "Whether to display a legend with the names of the data items.", GH_ParamAccess.item, true);
            // Data uses list access, so SolveInstance receives all items connected to this input
            // in one call, unlike the item-access inputs above.
            pManager.AddParameter(new AppBuilderRoundChartDataParam(),
              "Data",
              "D",
              "The data items to include in the round chart.", GH_ParamAccess.list);
            // Only Name is optional. Data has no default, so an empty connection leaves
            // GetDataList without data.
            pManager[0].Optional = true;
        }

        /// <inheritdoc/>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new AppBuilderWidgetRoundChartParam(),
              "Widget",
              "W",
              "The round chart widget.", GH_ParamAccess.item);
        }

        /// <inheritdoc/>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_String nameGoo = null;
            string name = DA.GetData(0, ref nameGoo) ? nameGoo.Value : null;
            GH_String styleGoo = null;
            string style = DA.GetData(1, ref styleGoo) ? styleGoo.Value : null;
            // Missing or empty style text gives Donut, which matches the registered default
            // "donut". Text such as "pie" is parsed with JsonUtils.Parse.
            AppBuilderRoundChartStyleTypeEnum props_style = !string.IsNullOrEmpty(style) ? JsonUtils.Parse<AppBuilderRoundChartStyleTypeEnum>(style) : AppBuilderRoundChartStyleTypeEnum.Donut;
            GH_Boolean labelsGoo = null;
            // Both Labels and Legend fall back to true, matching their registered defaults.
            bool? labels = DA.GetData(2, ref labelsGoo) ? labelsGoo.Value : true;
            GH_Boolean legendGoo = null;
            bool? legend = DA.GetData(3, ref legendGoo) ? legendGoo.Value : true;
            List<AppBuilderRoundChartDataGoo> dataGoos = new List<AppBuilderRoundChartDataGoo>();
            // When GetDataList fails, the method returns without adding any message of its own.
            if (!DA.GetDataList(4, dataGoos)) return;
            // The warning is given once for the whole list, not once per item. For example, 5
            // items of which 2 are null or invalid give a single warning.
            if (!dataGoos.All(w => w != null && w.IsValid))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Some data items are invalid and will be skipped.");
            }
            // This uses the same null and IsValid test as the warning check, so in the example
            // above 3 items are kept, in their original order.
            var data = dataGoos.Where(w => w != null && w.IsValid).Select(w => w.Value).ToList();
            // If every item was filtered out, the error is raised and no widget is produced, so an
            // output widget always has at least one data item.
            if (data.Count == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "The list of valid data items is empty.");
                return;
            }

            // Create roundChart widget element
            AppBuilderWidgetRoundChartGoo roundChartGoo = new AppBuilderWidgetRoundChartGoo();
            // The name may be null here because its input is optional and has no default.
            roundChartGoo.Value = new AppBuilderWidgetRoundChart
            {
                Properties = new AppBuilderWidgetPropsRoundChart() { Name = name, Style = props_style, Labels = labels, Legend = legend, Data = data }
            };
            DA.SetData(0, roundChartGoo);
        }
    }
}
