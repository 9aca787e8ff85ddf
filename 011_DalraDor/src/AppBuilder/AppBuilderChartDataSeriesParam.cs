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
    /// Chart data series param component implementation.
    /// </summary>
    public class AppBuilderChartDataSeriesParam : AppBuilderBaseParam<AppBuilderChartDataSeriesGoo, AppBuilderChartDataSeries>
    {
        /// <inheritdoc/>
        public override Guid ComponentGuid => new Guid("9924E9FE-EA61-4E52-B9CE-972D1A2F4183");
        /// <inheritdoc/> 
        public override string DocumentationPath => "chart-data-series";
        /// <inheritdoc/> 
        public override Bitmap ParameterIcon => Resources.AppBuilder_ChartDataSeries_24;
    }
}
