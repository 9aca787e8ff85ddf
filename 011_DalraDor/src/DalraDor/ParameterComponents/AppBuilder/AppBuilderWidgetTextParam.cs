/*
 * Grasshopper parameter for AppBuilderWidgetText values wrapped in AppBuilderWidgetTextGoo; all
 * behavior beyond the GUID, documentation path and icon comes from AppBuilderBaseParam.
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
using static DalraDor.Goos.AppBuilder.AppBuilderWidgetTextGoo;
namespace DalraDor.ParameterComponents.AppBuilder
{
    public class AppBuilderWidgetTextParam : AppBuilderBaseParam<AppBuilderWidgetTextGoo, AppBuilderWidgetText>
    {
        /// <summary>
        /// Must remain constant, because saved definitions look up this type by it.
        /// </summary>
        public override Guid ComponentGuid { get { return new Guid("E66BE2E0-E845-48FF-B2FD-7B85811FA4A0"); } }
        public override string DocumentationPath => "build-text-widget";
        /// <summary>
        /// The text widget icon is read from Properties.Resources.
        /// </summary>
        public override System.Drawing.Bitmap ParameterIcon => Properties.Resources.AppBuilder_TextWidget_24;
    }
}
