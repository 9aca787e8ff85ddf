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
    /// Chart X/Y plot settings param component implementation.
    /// </summary>
    public class AppBuilderChartPlotSettingsParam : AppBuilderBaseParam<AppBuilderChartPlotSettingsGoo, AppBuilderChartPlotSettings>
    {
        /// <inheritdoc/>
        public override Guid ComponentGuid => new Guid("D2C7D027-D5A6-4AA7-9B25-046FE131DB86");
        /// <inheritdoc/> 
        public override string DocumentationPath => "plot-settings";
        /// <inheritdoc/> 
        public override Bitmap ParameterIcon => Resources.AppBuilder_PlotSettings_24;
    }
}
