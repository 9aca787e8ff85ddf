using DalraDor.Goos.AppBuilder;
using System;
using System.Drawing;
using ElviDex.Public.Grasshopper.Menu;
using DalraDor.Components.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.Properties;
using SdForGhIocContainer = ElviDex.Public.Grasshopper.Utils.IocContainer;

namespace DalraDor.ParameterComponents.AppBuilder
{
	/// <summary>
    /// AdditionalWidgets.Controls data param component implementation.
    /// </summary>
    public class AppBuilderWidgetControlsParam : AppBuilderBaseParam<AppBuilderWidgetControlsGoo, AppBuilderWidgetControls>
    {
        /// <inheritdoc/>
        public override Guid ComponentGuid => new Guid("40D2D8D2-B78B-4D9B-AE27-A1E54836D0BF");
        
        /// <inheritdoc/> 
        public override string DocumentationPath => "controls-widget";
        /// <inheritdoc/> 
        public override Bitmap ParameterIcon => Resources.AppBuilder_ControlsWidget_24;
    }
}
