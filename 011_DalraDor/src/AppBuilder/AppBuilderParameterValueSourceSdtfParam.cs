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
    /// Parameter value source SDTF parameter component implementation.
    /// </summary>
    public class AppBuilderParameterValueSourceSdtfParam : AppBuilderBaseParam<AppBuilderParameterValueSourceSdtfGoo, AppBuilderParameterValueSourceSdtf>
    {
        /// <inheritdoc />
        public override Guid ComponentGuid => new Guid("A4DBAD05-53C7-4DD3-B632-671DF429EF25");
    }
}
