/*
 * Grasshopper parameter for AppBuilderWidgetImage values wrapped in AppBuilderWidgetImageGoo; it
 * overrides only the GUID, documentation path and icon of AppBuilderBaseParam.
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
using static DalraDor.Goos.AppBuilder.AppBuilderWidgetImageGoo;
namespace DalraDor.ParameterComponents.AppBuilder
{
    public class AppBuilderWidgetImageParam : AppBuilderBaseParam<AppBuilderWidgetImageGoo, AppBuilderWidgetImage>
    {
        /// <summary>
        /// This GUID is how saved definitions identify the type, so it must not change.
        /// </summary>
        public override Guid ComponentGuid { get { return new Guid("0213C4DE-DBC3-48F6-9796-CB349D22908E"); } }
        public override string DocumentationPath => "build-image-widget";
        /// <summary>
        /// The image widget icon is taken from Properties.Resources.
        /// </summary>
        public override System.Drawing.Bitmap ParameterIcon => Properties.Resources.AppBuilder_ImageWidget_24;
    }
}
