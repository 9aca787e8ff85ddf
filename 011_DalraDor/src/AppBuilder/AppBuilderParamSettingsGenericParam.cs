using DalraDor.Goos.AppBuilder;
using System;
using DalraDor.Models.AppBuilder;

namespace DalraDor.ParameterComponents.AppBuilder
{
	/// <summary>
    /// Generic UI parameter settings component implementation.
    /// </summary>
    public class AppBuilderParamSettingsGenericParam : AppBuilderBaseParam<AppBuilderParamSettingsGenericGoo, AppBuilderParamSettingsGeneric>
    {
        /// <inheritdoc />
        public override Guid ComponentGuid => new Guid("F2A3100E-DD8A-40FD-9E0F-226DA0CC374A");
    }
}
