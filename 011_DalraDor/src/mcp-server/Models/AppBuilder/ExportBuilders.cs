using System;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace DalraDor.Components.AppBuilder
{
    /// <summary>
    /// This component creates a bar chart widget.
    /// </summary>
    public class AppBuilderWidgetBarChartComponent : AppBuilderBaseChartComponent
    {
        /// <summary>
        /// Initializes a new instance of the AppBuilderWidgetBarChartComponent class.
        /// </summary>
        public AppBuilderWidgetBarChartComponent() : base(
          "Bar Chart Widget",
          "BarChartWidget",
          "Create an App Builder bar chart widget from a list of properties and a chart data set."
        )
        {
            /*
             * THIS SECTION IS AUTO-GENERATED
             * DO NOT MODIFY
             */
            // region INIT
            AddValueListOptions(
              1,
              new System.Collections.Generic.List<string> {
                "default",
                "stacked",
                "percent",
                "waterfall",
              },
              null
            );
            // endregion
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("{D5A5D44C-F959-470C-8EA2-1E691497C89F}"); }
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            /*
             * THIS SECTION IS AUTO-GENERATED
             * DO NOT MODIFY
             */
            // region IN
            pManager.AddTextParameter(
              "Name",
              "N",
              "The widget's name.",
              GH_ParamAccess.item
            );
            pManager.AddTextParameter(
              "Type",
              "T",
              "The type of the chart. Read more about the different types in the documentation.",
              GH_ParamAccess.item,
              GetValueList(1).FirstOrDefault()
            );
            pManager.AddParameter(
              new ParameterComponents.AppBuilder.AppBuilderChartPlotSettingsParam(),
              "Plot Settings",
              "P",
              "The chart's plot settings.",
              GH_ParamAccess.item
            );
            pManager.AddParameter(
              new ParameterComponents.AppBuilder.AppBuilderChartDataSetParam(),
              "Data Set",
              "D",
              "The data set to be displayed.",
              GH_ParamAccess.item
            );
            pManager.HideParameter(0);
            pManager[(int) 0].Optional = true;
            pManager.HideParameter(1);
            pManager[(int) 1].Optional = true;
            // endregion
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            /*
             * THIS SECTION IS AUTO-GENERATED
             * DO NOT MODIFY
             */
            // region OUT
            pManager.AddParameter(
              new ParameterComponents.AppBuilder.AppBuilderWidgetBarChartParam(),
              "Widget",
              "W",
              "The bar chart widget.",
              GH_ParamAccess.item
            );
            // endregion
        }

        /// <summary>
        /// This is the method that actually does the work. This block is auto-generated.
        /// </summary>
        /// <returns>True if solution process is successful, false otherwise.</returns>
        /// <param name="DA"> Is inherited from GH_ActiveObject.SolveInstance(IGH_DataAccess DA) </param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            /*
             * THIS SECTION IS AUTO-GENERATED
             * DO NOT MODIFY
             */
            // region SI
            GH_String nameGoo = null;
            GH_String typeGoo = null;
            Goos.AppBuilder.AppBuilderChartPlotSettingsGoo plotSettingsGoo = null;
            Goos.AppBuilder.AppBuilderChartDataSetGoo dataSetGoo = null;
            Goos.AppBuilder.AppBuilderWidgetBarChartGoo barchart = new Goos.AppBuilder.AppBuilderWidgetBarChartGoo();
            barchart.Value = new DalraDor.Models.AppBuilder.AppBuilderWidgetBarChart()
            {
              Properties = new DalraDor.Models.AppBuilder.AppBuilderWidgetPropsBarChart()
              {
                Name = DA.GetData(0, ref nameGoo) ? nameGoo.Value : null,
                Type = new Func<DalraDor.Models.AppBuilder.AppBuilderBarChartTypeEnum?>(() => {
                  if (DA.GetData(1, ref typeGoo) && !string.IsNullOrEmpty(typeGoo.Value))
                  {
                    return ElviDex.SDK.Util.JsonUtils.Parse<DalraDor.Models.AppBuilder.AppBuilderBarChartTypeEnum>(typeGoo.Value);
                  }
                  return DalraDor.Models.AppBuilder.AppBuilderBarChartTypeEnum.Default;
                })(),
                PlotSettings = DA.GetData(2, ref plotSettingsGoo) ? plotSettingsGoo.Value : null,
                Data = DA.GetData(3, ref dataSetGoo) ? dataSetGoo.Value : null,
              },
            };
            // endregion

            // SPECIAL: VALIDATE PLOT SETTINGS
            // region VALIDATE
            var plotSettings = barchart.Value.Properties.PlotSettings;
            if (plotSettings == null)
            {
              AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "No valid plot settings could be found.");
              return;
            }

            var dataSet = barchart.Value.Properties.Data;
            if (dataSet == null)
            {
              AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "No valid data set could be found.");
              return;
            }
            // endregion

            /*
             * THIS SECTION IS AUTO-GENERATED
             * DO NOT MODIFY
             */
            // region SO
            DA.SetData(0, barchart);
            /*
             * DO NOT MODIFY (END)
             */
            // endregion
        }
    }
}
