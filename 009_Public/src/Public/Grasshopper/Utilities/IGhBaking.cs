using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino;
using Rhino.DocObjects;

namespace ElviDex.Public.Grasshopper.Utilities
{
    public interface IGhBaking
    {
        void BakeGeometry(
            IGH_Param param,
            RhinoDoc doc,
            ObjectAttributes att,
            List<System.Guid> objectIds,
            List<string> errorMessages = null);
    }
}
