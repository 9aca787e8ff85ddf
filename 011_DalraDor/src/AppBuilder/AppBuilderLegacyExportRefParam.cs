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
    /// Legacy export reference param component implementation.
    /// </summary>
    [Obsolete]
    public class AppBuilderExportRefParam : AppBuilderBaseParam<AppBuilderExportRefGoo, AppBuilderExportRef>
    {
        /// <inheritdoc/>
        public override Guid ComponentGuid => new Guid("6D0662C4-278D-4E45-B624-E8DDD3026CD2");
    }
}
