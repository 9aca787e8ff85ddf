using Grasshopper.Kernel;
using Rhino.Geometry;
using DalraDor.Components;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.Properties;
using ElviDex.Public.Grasshopper.Menu;
using System;
using System.Drawing;
using System.Windows.Forms;
using DalraDor.Components.AppBuilder;

namespace DalraDor.ParameterComponents.AppBuilder
{
	/// <summary>
    /// Close configurator action parameter component implementation.
    /// </summary>
    public class AppBuilderActionCloseConfiguratorParam : AppBuilderBaseParam<AppBuilderActionCloseConfiguratorGoo, AppBuilderActionCloseConfigurator>
    {
        /// <inheritdoc/>
        public override Guid ComponentGuid => new Guid("82A90389-3F56-4C6F-BB06-EE4DC7F6BE69");
        /// <inheritdoc/> 
        public override Bitmap ParameterIcon => Resources.AppBuilder_Action_CloseConfigurator_24;
        /// <inheritdoc/> 
        public override string DocumentationPath => "close-configurator-action";
    }
}
