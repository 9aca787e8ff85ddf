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
using SdForGhIocContainer = ElviDex.Public.Grasshopper.Utils.IocContainer;

namespace DalraDor.ParameterComponents.AppBuilder
{
	/// <summary>
    /// SetParameterValue appLogic action implementation.
    /// </summary>
    public class AppBuilderOutputActionSetParameterValueParam : AppBuilderBaseParam<AppBuilderOutputActionSetParameterValueGoo, AppBuilderOutputActionSetParameterValue>
    {
        /// <inheritdoc />
        public override Guid ComponentGuid => new Guid("C6CC1266-911A-4E0E-BA4A-2C8A74181BA7");
    }
}
