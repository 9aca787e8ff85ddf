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
    /// Add to cart action param component implementation.
    /// </summary>
    [Obsolete]
    public class AppBuilderLegacyActionAddToCartParam : AppBuilderBaseParam<AppBuilderLegacyActionAddToCartGoo, AppBuilderLegacyActionAddToCart>
    {
        /// <inheritdoc />
        public override Guid ComponentGuid => new Guid("D55BBB98-F554-4A00-9C18-4FC62848500E");
        
        /// <inheritdoc />
        public override GH_Exposure Exposure => GH_Exposure.hidden;
    }
}
