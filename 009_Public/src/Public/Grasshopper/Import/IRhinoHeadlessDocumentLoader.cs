using System.Collections.Generic;
using System.IO;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ElviDex.Public.Grasshopper.Parameters;

namespace ElviDex.Public.Grasshopper.Import
{
    /// <summary>
    /// HeadlessDocumentLoader controller that exposes the Rhino Document Load functionality using
    /// a stream as input
    /// </summary>
    public interface IRhinoHeadlessDocumentLoader
    {
        DataTree<IHyperGoo> LoadUsingRhino(Stream stream, string file_extension, out string err, out List<GH_Material> materials);

        DataTree<IHyperGoo> LoadUsingRhino(
            Stream stream, 
            string file_extension, 
            bool scale_using_current_document, 
            out string err,
            out List<GH_Material> materials);
    }
}
