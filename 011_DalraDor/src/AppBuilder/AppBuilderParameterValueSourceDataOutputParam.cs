using Grasshopper.Kernel;
using Rhino.Geometry;
using DalraDor.Components;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.Properties;
using ElviDex.Public.Grasshopper.Menu;
using System;
using System.Windows.Forms;
using DalraDor.Components.AppBuilder;

namespace DalraDor.ParameterComponents.AppBuilder
{
	/// <summary>
    /// A parameter value from external data output.
    /// </summary>
    public class AppBuilderParameterValueSourceDataOutputParam : AppBuilderBaseParam<AppBuilderParameterValueSourceDataOutputGoo, AppBuilderParameterValueSourceDataOutput>
    {
        /// <inheritdoc />
        public override Guid ComponentGuid => new Guid("EEF92470-C654-45AA-B9F3-5B0E7742533A");
    }
}
