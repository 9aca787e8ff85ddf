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
    /// Add to cart action parameter component implementation.
    /// </summary>
    public class AppBuilderActionAddToCartParam : AppBuilderBaseParam<AppBuilderActionAddToCartGoo,AppBuilderActionAddToCart>
    {
        /// <inheritdoc/>
        public override Guid ComponentGuid => new Guid("AFB86A17-8FD0-4D22-80F5-2EF0046B6159");
        /// <inheritdoc/> 
        public override Bitmap ParameterIcon => Resources.AppBuilder_Action_AddToCart_24;
        /// <inheritdoc/> 
        public override string DocumentationPath => "add-to-cart-action";
    }
}
