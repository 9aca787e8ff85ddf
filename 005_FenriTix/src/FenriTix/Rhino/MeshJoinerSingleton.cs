/*
 * Packs meshes first-fit into combined meshes that each stay at or under maxVertexCount, and never
 * merges meshes that have vertex colors.
 */
using Rhino.Geometry;
using ElviDex.Public.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace ElviDex.Public.Rhino
{
  public class MeshJoinerSingleton : IMeshJoiner
  {
    public IEnumerable<Mesh> JoinMeshesToMaxVertexCount(IEnumerable<Mesh> meshes, int maxVertexCount = 65535)
    {
      var combined = new List<Mesh>();
      if (meshes.Count() <= 1)
      {
        combined = new List<Mesh>(meshes);
      }
      else
      {
        foreach (var element in meshes)
        {
          var itemAdded = false;

          foreach (var output in combined)
          {
            // Each element joins the earliest combined mesh with room, so with limit 65535 a
            // 30000-vertex mesh skips a 40000-vertex output and goes to a later or new one.
            if(output.Vertices.Count + element.Vertices.Count <= maxVertexCount &&
               !output.HasVertexColors() && !element.HasVertexColors())
            {
              output.Append(element);
              itemAdded = true;
              break;
            }
          }

          if (!itemAdded)
          {
            combined.Add(element.DuplicateMesh());
          }
        }
      }
      return combined;
    }
  }
}
