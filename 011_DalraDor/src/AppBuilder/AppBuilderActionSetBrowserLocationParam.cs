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
    /// Set browser location action parameter component implementation.
    /// </summary>  
    public class AppBuilderActionSetBrowserLocationParam : AppBuilderBaseParam<AppBuilderActionSetBrowserLocationGoo,AppBuilderActionSetBrowserLocation>
    {
        /// <inheritdoc/>
        public override Guid ComponentGuid => new Guid("497C6FDE-7D8B-4A5D-BBFA-98BFBD2A8688");
        /// <inheritdoc/> 
        public override Bitmap ParameterIcon => Resources.AppBuilder_Action_SetBrowserLocation_24;
        /// <inheritdoc/> 
        public override string DocumentationPath => "set-browser-location-action";
    }
}
