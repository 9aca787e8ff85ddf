/*
 * Registers a persistent Grasshopper parameter for bitmap goo under Params, Primitive.
 */
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;

namespace ElviDex.Public.Grasshopper.Parameters
{
    /// <summary>
    /// Parameter holding bitmaps.
    /// </summary>
    public class GrasshopperBitmapParam : GH_PersistentParam<GrasshopperBitmapGoo>
    {
        public GrasshopperBitmapParam() : base(new GH_InstanceDescription("Bitmap", "Bitmap", "Contains a collection of bitmaps.", "Params", "Primitive"))
        {
        }

        /// <summary>
        /// Grasshopper identifies the parameter by this Guid in saved documents, so it must stay
        /// the same for those files to find this parameter.
        /// </summary>
        public override Guid ComponentGuid => new Guid("9c8684f5-255f-47e6-88ff-2f99dfa1a928");

        /// <summary>
        /// Both prompts cancel, so persistent values cannot be set by the user through this
        /// parameter.
        /// </summary>
        protected override GH_GetterResult Prompt_Plural(ref List<GrasshopperBitmapGoo> values)
        {
            return GH_GetterResult.cancel;
        }

        protected override GH_GetterResult Prompt_Singular(ref GrasshopperBitmapGoo value)
        {
            return GH_GetterResult.cancel;
        }
    }
}
