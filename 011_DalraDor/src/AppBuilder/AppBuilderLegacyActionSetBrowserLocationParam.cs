using Grasshopper.Kernel;
using Rhino.Geometry;
using DalraDor.Components;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.Properties;
using ElviDex.Public.Grasshopper.Menu;
using System;
using System.Windows.Forms;

namespace DalraDor.ParameterComponents.AppBuilder
{
	/// <summary>
    /// Set browser location action param component implementation.
    /// </summary>  
    [Obsolete]
    public class AppBuilderLegacyActionSetBrowserLocationParam : AppBuilderBaseParam<AppBuilderLegacyActionSetBrowserLocationGoo, AppBuilderLegacyActionSetBrowserLocation>
    {
        /// <inheritdoc />
        public override Guid ComponentGuid => new Guid("D576A261-7BF5-46B8-A35D-8DC492F28037");

        /// <inheritdoc />
        public override GH_Exposure Exposure => GH_Exposure.hidden;
    }
}
