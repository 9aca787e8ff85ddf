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
    /// A parameter value from external export.
    /// </summary>
    public class AppBuilderParameterValueSourceExportParam : AppBuilderBaseParam<AppBuilderParameterValueSourceExportGoo, AppBuilderParameterValueSourceExport>
    {
        /// <inheritdoc />
        public override Guid ComponentGuid => new Guid("D7AA635C-82D1-4362-B6F1-1D4B0EA679F3");
    }
}
