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
    /// Create model state parameter component implementation.
    /// </summary>
    public class AppBuilderActionCreateModelStateParam : AppBuilderBaseParam<AppBuilderActionCreateModelStateGoo, AppBuilderActionCreateModelState>
    {
        /// <inheritdoc/>
        public override Guid ComponentGuid => new Guid("336DEE77-391F-4AFF-9AA6-B48C71E49555");
        /// <inheritdoc/> 
        public override string DocumentationPath => "create-model-state-action";
        /// <inheritdoc/> 
        public override Bitmap ParameterIcon => Resources.AppBuilder_Action_CreateModelState_24;
    }
}
