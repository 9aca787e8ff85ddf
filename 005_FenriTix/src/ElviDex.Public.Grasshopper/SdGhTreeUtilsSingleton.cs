using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using ElviDex.Public.Interfaces.Grasshopper.Utilities;
using System.Collections.Generic;

namespace ElviDex.Public.Grasshopper.Utilities;

public class SdGhTreeUtilsSingleton : ISdGhTreeUtils
{
    /// <summary>
    /// Prepends an index to the paths of a GH structure and returns the result.
    /// </summary>
    /// <param name="index">The index to be prepended.</param>
    /// <param name="_structure">The GH structure to operate on.</param>
    /// <returns>A new GH structure with the index prepended to its paths.</returns>
    public GH_Structure<IGH_Goo>? PrependIndexToPaths(int index, IGH_Structure _structure)
    {
        if (_structure is null)
            return null;

        var result = new GH_Structure<IGH_Goo>();

        foreach (var path in _structure.Paths)
        {
            var newPath = path.PrependElement(index);
            result.EnsurePath(newPath).AddRange(_structure.get_Branch(path) as IEnumerable<IGH_Goo>);
        }

        return result;
    }

    /// <summary>
    /// Appends an index to the paths of a GH structure and returns the updated structure.
    /// </summary>
    /// <param name="index">The index to append.</param>
    /// <param name="_structure">The GH structure to modify.</param>
    /// <returns>The updated GH structure.</returns>
    public GH_Structure<IGH_Goo>? AppendIndexToPaths(int index, IGH_Structure _structure)
    {
        if (_structure is null)
            return null;

        var result = new GH_Structure<IGH_Goo>();

        foreach (var path in _structure.Paths)
        {
            var newPath = path.AppendElement(index);
            result.EnsurePath(newPath).AddRange(_structure.get_Branch(path) as IEnumerable<IGH_Goo>);
        }

        return result;
    }
}
