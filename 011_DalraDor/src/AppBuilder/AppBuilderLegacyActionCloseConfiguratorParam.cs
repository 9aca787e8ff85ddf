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
    /// Close configurator action param component implementation.
    /// </summary>
    [Obsolete]
    public class AppBuilderLegacyActionCloseConfiguratorParam : AppBuilderBaseParam<AppBuilderLegacyActionCloseConfiguratorGoo, AppBuilderLegacyActionCloseConfigurator>
    {
        /// <inheritdoc />
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        /// <inheritdoc />
        public override Guid ComponentGuid => new Guid("B652C820-4959-468E-AEDD-58CAAE8B5580");
    }
}
