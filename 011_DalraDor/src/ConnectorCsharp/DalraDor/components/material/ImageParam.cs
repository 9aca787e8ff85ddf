using System;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;

namespace DalraDor
{
    /// <summary>
    /// A texture image input of the glTF 2.0 material: a bitmap or the URL of an image, kept as given (the material
    /// factory takes text as a URL and a bitmap as the image).
    /// </summary>
    public class ImageParam : Param_GenericObject
    {
        public override Guid ComponentGuid => new Guid("3C8E5B1A-6D2F-4E07-9B4C-1F5A7D2E9C60");

        public override GH_Exposure Exposure => GH_Exposure.hidden;
    }
}
