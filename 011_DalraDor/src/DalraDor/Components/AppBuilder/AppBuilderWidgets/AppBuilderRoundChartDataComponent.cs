/*
 * Turns a name, a color and a number into one data item for a round chart, and emits it on the
 * single output. SolveInstance checks the three inputs in order and stops at the first one that
 * fails, adding an error message. Nothing is output in that case. The color is converted by the
 * base class helper before it is stored.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;

namespace DalraDor.Components.AppBuilder
{
    /// <summary>
	/// Component which outputs a App Builder round chart data element.
	/// </summary>
	public class AppBuilderRoundChartDataComponent : AppBuilderBaseChartMiscComponent
    {
        /// <summary>
        /// Public constructor
        /// </summary>
        public AppBuilderRoundChartDataComponent()
			: base("Round Chart Data", "RoundChartData", "Create an item consisting of a name, value and color to be represented in an App Builder round chart.")
        {
        }

        /// <inheritdoc/>
        public override Guid ComponentGuid => new Guid("39F8EB5F-FC82-448E-9E06-57DC8B55574F");

        /// <inheritdoc/>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // The inputs are read by position in SolveInstance: 0 Name, 1 Color, 2 Value.
            // Reordering them here would change which check applies to which input.
            pManager.AddTextParameter("Name",
              "N",
              "The data item's name.", GH_ParamAccess.item);
            pManager.AddColourParameter("Color",
              "C",
              "The color to be used for this item in the round chart.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Value",
              "V",
              "The item's value.", GH_ParamAccess.item);
        }

        /// <inheritdoc/>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new AppBuilderRoundChartDataParam(),
              "Data",
              "D",
              "The data item.", GH_ParamAccess.item);
        }

        /// <inheritdoc/>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_String nameGoo = null;
            // A missing name and an empty string are both rejected, so every item that is produced
            // carries a non-empty name.
            if (!DA.GetData(0, ref nameGoo) || string.IsNullOrEmpty(nameGoo.Value))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Provide a valid name.");
                return;
            }
            GH_Colour colorGoo = null;
            // The color must be present and must also report IsValid. Otherwise the error is
            // raised and nothing further is read.
            if (!DA.GetData(1, ref colorGoo) || !colorGoo.IsValid)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Provide a valid color.");
                return;
            }
            GH_Number valueGoo = null;
            // When this check is reached, the name and color have already passed, so this error
            // only appears when those inputs are fine.
            if (!DA.GetData(2, ref valueGoo) || !valueGoo.IsValid)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Provide a valid number.");
                return;
            }
            string name = nameGoo.Value;
            Color color = colorGoo.Value;
            double value = valueGoo.Value;

            // Create round chart data element
            AppBuilderRoundChartDataGoo dataGoo = new AppBuilderRoundChartDataGoo();
            // The System.Drawing color is passed through ToRgbaColor from the base class rather
            // than stored as is, so the model keeps the converted form.
            dataGoo.Value = new AppBuilderRoundChartData()
            {
                Name = name,
                Color = ToRgbaColor(color),
                Value = value
            };
            DA.SetData(0, dataGoo);
        }
    }
}
