/*
 * Breaks a mesh whose vertex count exceeds a limit into pieces under that limit.
 * SplitAndReduceToMaxVertexCount returns small or null input directly. Otherwise it splits the
 * mesh into disjoint pieces and handles each one by a strategy: decimating with Mesh.Reduce,
 * cutting into face-limited patches grown from a seed face, or, by default, slicing along the
 * bounding box diagonal. AddFaceToMesh and IndexedNumber serve the diagonal slicer, which copies
 * faces one by one into new meshes through a vertex index map.
 */
using Rhino.Geometry;
using ElviDex.Public.Logging;
using System.Collections.Generic;

namespace ElviDex.Public.Rhino
{
  public class MeshReducerSingleton : IMeshReducer
  {
    public MeshReducerSingleton(ILogMessageCreator logMessageCreator)
    {
      LogMessageCreator = logMessageCreator;
    }

    public ILogMessageCreator LogMessageCreator { get; set; }

    public IEnumerable<Mesh> SplitAndReduceToMaxVertexCount(Mesh mesh, int maxVertexCount = 65535, MeshReductionStrategy strategy = MeshReductionStrategy.Split)
    {
      // All log entries for this call go to one message scope, which is disposed on every return
      // path.
      using (var msg = LogMessageCreator.Create($"{nameof(MeshReducerSingleton)}.{nameof(SplitAndReduceToMaxVertexCount)}"))
      {
        // if mesh null, return empty list
        if (mesh == null || mesh.Vertices == null)
        {
          return new List<Mesh>();
        }

        // if number of vertices of input mesh is smaller or equal to maxVertexCount, 
        // return the input mesh
        if (mesh.Vertices.Count <= maxVertexCount)
        {
          // The input instance itself is returned inside the list.
          return new List<Mesh> { mesh };
        }

        // split input mesh into pieces
        var meshes = mesh.SplitDisjointPieces();

        // if mesh couldn't be split, we just consider the entire mesh as a piece
        if (meshes.Length == 0)
        {
          meshes = new Mesh[] { mesh };
        }

        var resultMeshes = new List<Mesh>();
        switch (strategy)
        {
          case MeshReductionStrategy.Reduce:
            {
              // This step serves both as headroom under the limit and as the cut in target faces
              // per attempt; for 65535 it is 2621 by integer division.
              var dVertMax = maxVertexCount / 25;
              foreach (var m in meshes)
              {
                // m is small enough
                if (m.Vertices.Count <= maxVertexCount)
                {
                  if (m.Vertices.Count > 0)
                    resultMeshes.Add(m);
                  continue;
                }

                // estimate number of faces
                int nFaces = (int)((long)m.Faces.Count * ((long)maxVertexCount - dVertMax) / m.Vertices.Count);

                // try to reduce mesh M until it has the correct number of vertices
                int c = 0;
                // At most 10 Reduce attempts are made, each asking for dVertMax fewer faces than
                // the last.
                while (m.Vertices.Count > maxVertexCount && c++ < 10)
                {
                  if (!m.Reduce(nFaces, true, 1, false))
                  {
                    msg.Warning("Rhino.Geometry.Mesh.Reduce failed");
                    // A failed reduction on any piece makes the whole call return null, and pieces
                    // already collected are discarded.
                    return null;
                  }
                  nFaces -= dVertMax;
                }

                if (m.Vertices.Count > maxVertexCount)
                {
                  msg.Warning($"Could not reduce mesh to less than {maxVertexCount} vertices");
                  return null;
                }
                msg.Info($"Reduced mesh to {m.Vertices.Count} vertices");

                if (m.Vertices.Count > 0)
                  resultMeshes.Add(m);
              }
            }
            break;
          case MeshReductionStrategy.Faces:
            {
              foreach (var m in meshes)
              {
                // The face budget is a fifth of the vertex limit, for example 13107 for 65535.
                resultMeshes.AddRange(SplitToMaxFaceCount(m, maxVertexCount / 5));
              }
            }
            break;
          default:
            {
              // split each piece along its bounding box diagonal
              foreach (var m in meshes)
              {
                resultMeshes.AddRange(SplitToMaxVertexCount(m, maxVertexCount));
              }
            }
            break;
        }

        return resultMeshes;
      }
    }

    public IEnumerable<Mesh> SplitToMaxFaceCount(Mesh m, int limit)
    {
      var resultMeshes = new List<Mesh>();

      // Each pass grows one patch breadth-first from face 0 through vertex-sharing neighbours
      // until it holds limit faces or runs out, then extracts it; the loop ends because
      // ExtractFaces removes those faces from m.
      while (m.Faces.Count > limit)
      {
        var used = new HashSet<int>();
        var next = new HashSet<int>() { 0 };
        bool keepGoing = true;
        while (keepGoing)
        {
          var thisLoop = new HashSet<int>();
          foreach (var face in next)
          {
            // check we're not over limit
            if (used.Count < limit)
            {
              // Once used reaches limit, the rest of this ring is skipped and growth stops.
              used.Add(face);
            }
            else
            {
              keepGoing = false;
              break;
            }

            // grab neighbours of this face (include the original face in the set)
            var meshFace = m.Faces[face];
            var verts = new HashSet<int> { meshFace.A, meshFace.B, meshFace.C };
            if (meshFace.IsQuad)
            {
              verts.Add(meshFace.D);
            }

            var closeFaces = new HashSet<int>();
            foreach (var vert in verts)
            {
              // Topology vertices merge coincident vertices, so faces meeting at an unwelded seam
              // still count as neighbours.
              var neighbours = m.TopologyVertices.ConnectedFaces(m.TopologyVertices.TopologyVertexIndex(vert));
              foreach (var n in neighbours)
              {
                closeFaces.Add(n);
              }
            }

            foreach (var face2 in closeFaces)
            {
              // Faces already taken are not queued again.
              if (!used.Contains(face2))
                thisLoop.Add(face2);
            }
          }

          next.Clear();
          next.UnionWith(thisLoop);

          // if we dead-ended, stop
          if (next.Count == 0)
          {
            keepGoing = false;
          }
        }

        // copy out the faces from the original mesh
        var newMesh = m.Faces.ExtractFaces(used);

        //add to our result container
        resultMeshes.Add(newMesh);
      }

      // What remains of m, now at most limit faces, becomes the last piece if valid; m itself is
      // modified by this method.
      if (m.IsValid)
      {
        resultMeshes.Add(m);
      }

      return resultMeshes;
    }

    /// <summary>
    /// Copies one face into outmesh and adds each vertex only the first time it is met; map gives
    /// the outmesh index for each inmesh vertex, with -1 meaning not yet added. Vertex attributes
    /// are appended in the same order, so they stay aligned with the vertices.
    /// </summary>
    private void AddFaceToMesh(Mesh inmesh, int faceIndex, Mesh outmesh, int[] map, bool copyVertexNormals, bool copyVertexColors, bool copyTextureCoordinates, bool copyFaceNormals)
    {
      System.Action<int> addVert = (int idx) =>
      {
        map[idx] = outmesh.Vertices.Add(inmesh.Vertices[idx]);
        if (copyVertexNormals)
          outmesh.Normals.Add(inmesh.Normals[idx]);
        if (copyVertexColors)
          outmesh.VertexColors.Add(inmesh.VertexColors[idx]);
        if (copyTextureCoordinates)
          outmesh.TextureCoordinates.Add(inmesh.TextureCoordinates[idx]);
      };

      var oldFace = inmesh.Faces[faceIndex];
      if (map[oldFace.A] < 0)
        addVert(oldFace.A);
      if (map[oldFace.B] < 0)
        addVert(oldFace.B);
      if (map[oldFace.C] < 0)
        addVert(oldFace.C);
      if (oldFace.IsQuad)
      {
        if (map[oldFace.D] < 0)
          addVert(oldFace.D);
      }

      if (oldFace.IsQuad)
      {
        outmesh.Faces.AddFace(map[oldFace.A], map[oldFace.B], map[oldFace.C], map[oldFace.D]);
        if (copyFaceNormals)
          outmesh.FaceNormals.AddFaceNormal(inmesh.FaceNormals[faceIndex]);
      }
      else {
        outmesh.Faces.AddFace(map[oldFace.A], map[oldFace.B], map[oldFace.C]);
        if (copyFaceNormals)
          outmesh.FaceNormals.AddFaceNormal(inmesh.FaceNormals[faceIndex]);
      }
    }

    /// <summary>
    /// Pairs a face's sort key with its face index, so faces can be visited in sorted order.
    /// </summary>
    struct IndexedNumber
    {
      public double Number;
      public int OriginalIndex;
      public IndexedNumber(double number, int index)
      {
        Number = number;
        OriginalIndex = index;
      }
    }
    /// <summary>
    /// Orders faces by projecting each face's first vertex onto the bounding box diagonal, then
    /// fills pieces in that order, so each piece covers a slab of the mesh along the diagonal.
    /// </summary>
    public Mesh[] SplitToMaxVertexCount(Mesh mesh, int maxVertexCount)
    {
      var box = mesh.GetBoundingBox(false);
      var boxAxis = box.Max - box.Min;
      boxAxis.Unitize();

      if (!boxAxis.IsValid)
        boxAxis = Vector3d.XAxis;

      var faceDotProducts = new List<IndexedNumber>(mesh.Faces.Count);
      for (int i = 0; i < mesh.Faces.Count; i++)
      {
        var mf = mesh.Faces[i];
        // The face's first vertex is used as its position; no centroid is computed.
        var center = mesh.Vertices[mf.A];
        faceDotProducts.Add(new IndexedNumber(Vector3d.Multiply(boxAxis, new Vector3d(center)), i));
      }

      faceDotProducts.Sort((a, b) => { return a.Number.CompareTo(b.Number); });

      var results = new List<Mesh>();
      var newmesh = new Mesh();

      int[] map = new int[mesh.Vertices.Count];
      for (int k = 0; k < map.Length; k++) map[k] = -1;
      // Each attribute is copied only when the source has one entry per vertex or face, so
      // indexing it by vertex or face index stays in range.
      bool copyVertexNormals = mesh.Normals.Count == mesh.Vertices.Count;
      bool copyVertexColors = mesh.VertexColors.Count == mesh.Vertices.Count;
      bool copyTextureCoordinates = mesh.TextureCoordinates.Count == mesh.Vertices.Count;
      bool copyFaceNormals = mesh.FaceNormals.Count == mesh.Faces.Count;

      for (int i = 0; i < mesh.Faces.Count; i++)
      {
        var originalIndex = faceDotProducts[i].OriginalIndex;

        AddFaceToMesh(mesh, originalIndex, newmesh, map, copyVertexNormals, copyVertexColors, copyTextureCoordinates, copyFaceNormals);

        // Four spare slots leave room for a quad of four new vertices, so no piece exceeds the
        // limit; with 65535, a piece closes once it passes 65531.
        if ((newmesh.Vertices.Count + 4) > maxVertexCount)
        {
          results.Add(newmesh);
          newmesh = new Mesh();
          // A fresh map is needed because the old one holds indices into the piece just closed.
          map = new int[mesh.Vertices.Count];
          for (int k = 0; k < map.Length; k++) map[k] = -1;
        }
      }

      // The last, partly filled piece is kept only if it has faces.
      if (newmesh.Faces.Count > 0)
        results.Add(newmesh);

      return results.ToArray();
    }
  }
}
