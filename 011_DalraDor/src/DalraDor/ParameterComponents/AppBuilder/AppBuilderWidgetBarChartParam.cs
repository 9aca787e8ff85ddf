/*
 * Grasshopper parameter for AppBuilderWidgetBarChart values wrapped in
 * AppBuilderWidgetBarChartGoo; it sets its own GUID, documentation path and icon and inherits
 * everything else from AppBuilderBaseParam.
 */
using GH_IO.Serialization;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Newtonsoft.Json.Linq;
using DalraDor.Components;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.Utilities;
using ElviDex.Public.Grasshopper;
using System;
using static DalraDor.Goos.AppBuilder.AppBuilderWidgetBarChartGoo;
namespace DalraDor.ParameterComponents.AppBuilder
{
    public class AppBuilderWidgetBarChartParam : AppBuilderBaseParam<AppBuilderWidgetBarChartGoo, AppBuilderWidgetBarChart>
    {
        /// <summary>
        /// Saved definitions find this type through this GUID, so changing it breaks them.
        /// </summary>
        public override Guid ComponentGuid { get { return new Guid("DAA5EB52-FC2D-4C3F-92D9-4534E19FDA67"); } }
        public override string DocumentationPath => "bar-chart-widget";
        /// <summary>
        /// The bar chart icon comes from Properties.Resources.
        /// </summary>
        public override System.Drawing.Bitmap ParameterIcon => Properties.Resources.AppBuilder_BarChartWidget_24;
    }
}
