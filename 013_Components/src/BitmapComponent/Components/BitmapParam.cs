/*
 * Wraps the base bitmap parameter and changes only where Grasshopper lists it on the toolbar.
 */
using Grasshopper.Kernel;
using ElviDex.Public.Grasshopper.Parameters;
using System.Windows.Forms;

namespace ElviDex.Public.Grasshopper.Parameters {
    public class BitmapParam : GrasshopperBitmapParam {

        public BitmapParam() : base() {
        }

        /// <summary>
        /// Dropdown puts it in the panel's overflow menu instead of the main row.
        /// </summary>
        public override GH_Exposure Exposure
        { get => GH_Exposure.dropdown; }
    }
}
