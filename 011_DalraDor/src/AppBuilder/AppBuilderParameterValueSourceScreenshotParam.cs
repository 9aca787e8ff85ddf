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
    /// A parameter value generated from viewport screenshots.
    /// </summary>
    public class AppBuilderParameterValueSourceScreenshotParam : AppBuilderBaseParam<AppBuilderParameterValueSourceScreenshotGoo, AppBuilderParameterValueSourceScreenshot>
    {
        /// <inheritdoc />
        public override Guid ComponentGuid => new Guid("6686A24D-258E-4CF4-9B04-D9CED743D503");
    }
}
