/*
 * Grasshopper tree helpers that return a GH_Structure whose paths get the given index added at
 * their front or back.
 */
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace ElviDex.Public.Interfaces.Grasshopper.Utilities
{
    public interface ISdGhTreeUtils
    {
        GH_Structure<IGH_Goo> PrependIndexToPaths(int index, IGH_Structure structure);

        GH_Structure<IGH_Goo> AppendIndexToPaths(int index, IGH_Structure structure);
    }
}
