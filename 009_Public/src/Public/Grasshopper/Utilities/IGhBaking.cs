/*
 * Contract for baking Grasshopper data into a Rhino document from a parameter or a set of goos,
 * with shared attributes; object ids and optional error messages come back through caller-supplied
 * lists.
 */
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.DocObjects;

namespace ElviDex.Public.Grasshopper.Utilities
{
    public interface IGhBaking
    {
        bool BakeGeometry(
            IGH_Param param,
            RhinoDoc doc,
            ObjectAttributes att,
            List<System.Guid> objectIds,
            List<string> errorMessages = null);

        bool BakeGeometry(
            IEnumerable<IGH_Goo> goos,
            RhinoDoc doc,
            ObjectAttributes att,
            List<System.Guid> objectIds,
            List<string> errorMessages = null);
    }
}
