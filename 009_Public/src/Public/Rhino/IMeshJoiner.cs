using System.Collections.Generic;
using Rhino.Geometry;

namespace ElviDex.Public.Rhino
{
    /// <summary>
    /// Merges common vertices of a list of meshes by appending them to each other, 
    /// without checking for overlaps, while respecting a maximum vertex count.
    /// In edge cases a mix of meshes that used to have uncommon vertices might be returned,
    /// in which case post processing (e.g. using mesh.Weld(Math.Pi)) might be due.
    /// </summary>
    public interface IMeshJoiner
    {
        IEnumerable<Mesh> JoinMeshesToMaxVertexCount(IEnumerable<Mesh> meshes, int maxVertexCount = 65535);
    }
}
