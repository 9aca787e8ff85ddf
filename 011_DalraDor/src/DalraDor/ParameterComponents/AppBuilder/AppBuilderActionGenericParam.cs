/*
 * Grasshopper parameter for AppBuilderActionGeneric values wrapped in AppBuilderActionGenericGoo;
 * apart from its GUID, everything comes from AppBuilderBaseParam.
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
using static DalraDor.Goos.AppBuilder.AppBuilderActionGenericGoo;
namespace DalraDor.ParameterComponents.AppBuilder
{
    public class AppBuilderActionGenericParam : AppBuilderBaseParam<AppBuilderActionGenericGoo, AppBuilderActionGeneric>
    {
        /// <summary>
        /// Saved definitions refer to this parameter type by this GUID, so it must stay fixed.
        /// </summary>
        public override Guid ComponentGuid { get { return new Guid("606B200B-38FF-47DC-9765-BE6A44EBD3E8"); } }
    }
}
