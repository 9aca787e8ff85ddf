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
    /// A parameter value from external ModelState source.
    /// </summary>
    public class AppBuilderParameterValueSourceModelStateParam : AppBuilderBaseParam<AppBuilderParameterValueSourceModelStateGoo, AppBuilderParameterValueSourceModelState>
    {
        /// <inheritdoc />
        public override Guid ComponentGuid => new Guid("34C2BF29-0060-4CD4-B59A-C2488B93F018");
    }
}
