/*
 * Grasshopper parameter for AppBuilderWidgetAreaChart values wrapped in
 * AppBuilderWidgetAreaChartGoo; it overrides only the GUID, documentation path and icon, and
 * leaves all other behavior to AppBuilderBaseParam.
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
using static DalraDor.Goos.AppBuilder.AppBuilderWidgetAreaChartGoo;
using Grasshopper;
namespace DalraDor.ParameterComponents.AppBuilder
{
    public class AppBuilderWidgetAreaChartParam : AppBuilderBaseParam<AppBuilderWidgetAreaChartGoo, AppBuilderWidgetAreaChart>
    {
        /// <summary>
        /// Must stay fixed, since saved definitions locate this parameter type by it.
        /// </summary>
        public override Guid ComponentGuid { get { return new Guid("E0566D2F-AF32-4FA4-9082-8601FE2A35B9"); } }
        public override string DocumentationPath => "area-chart-widget";
        /// <summary>
        /// The icon is read from the project's Properties.Resources.
        /// </summary>
        public override System.Drawing.Bitmap ParameterIcon => Properties.Resources.AppBuilder_AreaChartWidget_24;
    }
}
