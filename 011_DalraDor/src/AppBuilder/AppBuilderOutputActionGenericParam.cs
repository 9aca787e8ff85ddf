using Grasshopper.Kernel;
using DalraDor.Goos.AppBuilder;
using System;
using ElviDex.Public.Grasshopper.Menu;
using DalraDor.Components.AppBuilder;
using DalraDor.Models.AppBuilder;
using SdForGhIocContainer = ElviDex.Public.Grasshopper.Utils.IocContainer;

namespace DalraDor.ParameterComponents.AppBuilder
{
	/// <summary>
    /// Generic output action component implementation.
    /// </summary>
    public class AppBuilderOutputActionGenericParam : AppBuilderBaseParam<AppBuilderOutputActionGenericGoo, AppBuilderOutputActionGeneric>
    {
        /// <inheritdoc />
        public override Guid ComponentGuid => new Guid("92A43630-D029-45C2-BE9C-B427EAD8FD24");
    }
}
