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
    /// Parameter value source generic param component implementation.
    /// </summary>
    public class AppBuilderParameterValueSourceGenericParam : AppBuilderBaseParam<AppBuilderParameterValueSourceGenericGoo, AppBuilderParameterValueSourceGeneric>
    {
        /// <inheritdoc />
        public override Guid ComponentGuid => new Guid("F18851CD-F928-49AF-9BAC-77A8BE9C3BB1");
    }
}
