using System.Collections.Generic;
using Rhino.Geometry;

namespace ElviDex.Public.Rhino.Import
{
    /// <summary>
    /// Reads meshes from the text of an OBJ file.
    /// </summary>
    public interface IObjLoader
    {
        bool LoadMultiple(string data, out List<Mesh> meshes, out List<string> names);

        Mesh Load(string data);
    }
}
