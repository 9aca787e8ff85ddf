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
    /// Round chart data param component implementation.
    /// </summary>
    public class AppBuilderRoundChartDataParam : AppBuilderBaseParam<AppBuilderRoundChartDataGoo, AppBuilderRoundChartData>
    {
        /// <inheritdoc/>
        public override Guid ComponentGuid => new Guid("61D2386C-5229-4E10-8724-636B3365CEA4");
        /// <inheritdoc/> 
        public override string DocumentationPath => "round-chart-data";
        /// <inheritdoc/> 
        public override Bitmap ParameterIcon => Resources.AppBuilder_RoundChartData_24;
    }
}
