/*
 * Grasshopper parameter for AppBuilderWidgetLineChart values wrapped in
 * AppBuilderWidgetLineChartGoo; only the GUID, documentation path and icon differ from what
 * AppBuilderBaseParam provides.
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
using static DalraDor.Goos.AppBuilder.AppBuilderWidgetLineChartGoo;
namespace DalraDor.ParameterComponents.AppBuilder
{
    public class AppBuilderWidgetLineChartParam : AppBuilderBaseParam<AppBuilderWidgetLineChartGoo, AppBuilderWidgetLineChart>
    {
        /// <summary>
        /// Saved definitions identify this parameter by this GUID, so keep it unchanged.
        /// </summary>
        public override Guid ComponentGuid { get { return new Guid("113FF383-3235-4AA2-AA01-5B45C4487970"); } }
        public override string DocumentationPath => "line-chart-widget";
        /// <summary>
        /// The line chart icon is loaded from Properties.Resources.
        /// </summary>
        public override System.Drawing.Bitmap ParameterIcon => Properties.Resources.AppBuilder_LineChartWidget_24;
    }
}
