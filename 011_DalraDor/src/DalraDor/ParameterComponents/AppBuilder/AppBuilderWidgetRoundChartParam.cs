/*
 * Grasshopper parameter for AppBuilderWidgetRoundChart values wrapped in
 * AppBuilderWidgetRoundChartGoo; it supplies its own GUID, documentation path and icon and
 * inherits the rest from AppBuilderBaseParam.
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
using static DalraDor.Goos.AppBuilder.AppBuilderWidgetRoundChartGoo;
namespace DalraDor.ParameterComponents.AppBuilder
{
    public class AppBuilderWidgetRoundChartParam : AppBuilderBaseParam<AppBuilderWidgetRoundChartGoo, AppBuilderWidgetRoundChart>
    {
        /// <summary>
        /// Fixed identity used by saved definitions to restore this parameter type.
        /// </summary>
        public override Guid ComponentGuid { get { return new Guid("C567348A-FE9E-49C7-B523-5C76B88FFFEC"); } }
        public override string DocumentationPath => "round-chart-widget";
        /// <summary>
        /// The round chart icon comes from Properties.Resources.
        /// </summary>
        public override System.Drawing.Bitmap ParameterIcon => Properties.Resources.AppBuilder_RoundChartWidget_24;
    }
}
