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
    /// Create model state action param component implementation.
    /// </summary>
    [Obsolete]
    public class AppBuilderLegacyActionCreateModelStateParam : AppBuilderBaseParam<AppBuilderLegacyActionCreateModelStateGoo, AppBuilderLegacyActionCreateModelState>
    {
        /// <inheritdoc/>
        public override Guid ComponentGuid => new Guid("2C6DEEF7-4210-4F14-B89B-4D7CD57DF2BB");

        /// <inheritdoc />
        public override GH_Exposure Exposure => GH_Exposure.hidden;
    }
}
