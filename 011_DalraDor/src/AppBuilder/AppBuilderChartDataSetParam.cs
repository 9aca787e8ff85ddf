using Grasshopper.Kernel;
using Rhino.Geometry;
using DalraDor.Components;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.Properties;
using ElviDex.Public.Grasshopper.Menu;
using System;
using System.Drawing;
using System.Windows.Forms;
using DalraDor.Components.AppBuilder;

namespace DalraDor.ParameterComponents.AppBuilder
{
	/// <summary>
    /// Chart X/Y data set param component implementation.
    /// </summary>
    public class AppBuilderChartDataSetParam : AppBuilderBaseParam<AppBuilderChartDataSetGoo, AppBuilderChartDataSet>
    {
        /// <inheritdoc/>
        public override Guid ComponentGuid => new Guid("0B73408E-F624-41CB-8349-8BF06AD00258");
        /// <inheritdoc/> 
        public override string DocumentationPath => "chart-data-set";
        /// <inheritdoc/> 
        public override Bitmap ParameterIcon => Resources.AppBuilder_ChartDataSet_24;
    }
}
