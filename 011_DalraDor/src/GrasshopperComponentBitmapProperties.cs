using Grasshopper;
using Grasshopper.Kernel;
using System;

namespace DalraDor
{
    /// <summary>
    /// This class provides the Grasshopper component to extract the width and height of a Grasshopper bitmap
    /// </summary>
    public class ElviDexBitmapPropertiesComponent : GH_Component
    {
        protected int _idx_inp_bitmap;
        protected int _idx_out_width;
        protected int _idx_out_height;

        /// <summary>
        /// Constructor
        /// </summary>
        public ElviDexBitmapPropertiesComponent()
          : base("Bitmap Properties", "BmpProp",
              "Extract properties of a Grasshopper Bitmap object.",
              "ElviDex", "\u200B\u200B\u200B\u200B\u200B\u200B\u200BImages")
        {
        }

        /// <summary>
        /// Register Input parameters
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            _idx_inp_bitmap = pManager.AddParameter(new ElviDex.Public.Grasshopper.Parameters.GrasshopperBitmapParam(), "Bitmap", "B", "Grasshopper bitmap", GH_ParamAccess.item);
        }

        /// <summary>
        /// Register Output Parameters
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            _idx_out_width = pManager.AddIntegerParameter("Width", "W", "Bitmap Width", GH_ParamAccess.item);
            _idx_out_height = pManager.AddIntegerParameter("Height", "H", "Bitmap Height", GH_ParamAccess.item);
        }

        /// <summary>
        /// Main contents of the component
        /// </summary>
        /// <param name="DA"></param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // READ BITMAP INPUT
            ElviDex.Public.Grasshopper.Parameters.GrasshopperBitmapGoo goo = null;
            DA.GetData(_idx_inp_bitmap, ref goo);

            if (goo == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "No bitmap was referenced.");
                return;
            }

            int width = goo.Image.Width;
            int height = goo.Image.Height;

            // WRITE RESULTS TO OUTPUTS
            DA.SetData(_idx_out_width, width);
            DA.SetData(_idx_out_height, height);
        }

        /// <summary>
        /// Icon
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.BitmapProperties_24_24;
            }
        }

        /// <summary>
        /// Component Guid
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("{eb41098a-b7ea-44d1-b67c-6beb1a6cbfa5}"); }
        }
    }
}
