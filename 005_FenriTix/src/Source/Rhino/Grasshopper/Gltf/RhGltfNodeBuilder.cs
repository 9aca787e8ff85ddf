using System;
using System.Collections.Generic;
using System.Linq;
using ElviDex.Public.Gltf;
using Rhino.Geometry;
using ElviDex.Public.Rhino;
using ElviDex.Public.Material;
using gltf_mesh_prim = ElviDex.Public.Gltf.IGltfV1MeshPrimitive;
using gltf_material = ElviDex.Public.Gltf.IGltfV1Material;
using gltf_mesh = ElviDex.Public.Gltf.IGltfV1Mesh;
using gltf_node = ElviDex.Public.Gltf.IGltfV1Node;

namespace ElviDex.Public.Rhino.Gltf
{
  /// <summary>
  /// Class used to generate a glTF v1 scene based on the added geometry.
  /// </summary>
  public class RhGltfNodeBuilder : IRhGltfNodeBuilder
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="gltfV1ComponentFactory"></param>
    /// <param name="meshReducer"></param>
    /// <param name="meshPrimitiveBuilder"></param>
    /// <param name="componentFactory"></param>
    /// <param name="materialUtilities"></param>
    /// <param name="meshJoiner"></param>
    public RhGltfNodeBuilder(
      IGltfV1ComponentFactory gltfV1ComponentFactory,
      IMeshReducer meshReducer,
      IRhGltfMeshPrimitiveBuilder meshPrimitiveBuilder,
      IGltfV1ComponentFactory componentFactory,
      IGltfV1MaterialUtilities materialUtilities,
      IMeshJoiner meshJoiner
    )
    {
      GltfV1ComponentFactory = gltfV1ComponentFactory;
      MeshReducer = meshReducer;
      MeshPrimitiveBuilder = meshPrimitiveBuilder;
      ComponentFactory = componentFactory;
      MaterialUtilities = materialUtilities;
      MeshJoiner = meshJoiner;

      // Outer keys are node names; inner keys are the material keys returned by AddMaterial.
      TransformsPerNamedNode = new Dictionary<string, HashSet<Transform>>();
      MeshesPerMaterialPerNamedNode = new Dictionary<string, Dictionary<int, List<Mesh>>>();
      PolylinesPerMaterialPerNamedNode = new Dictionary<string, Dictionary<int, List<Polyline>>>();
      PointPerMaterialPerNamedNode = new Dictionary<string, Dictionary<int, List<Point3d>>>();
      NullNodes = new HashSet<string>();
      Materials = new Dictionary<int, IMaterial>();
    }

    #region Fields

    /// <summary>
    /// Builder-instance to create the top level gltf structures of this gltf scene
    /// </summary>
    IGltfV1ComponentFactory GltfV1ComponentFactory { get; set; }

    /// <summary>
    /// MeshReducer to split and weld meshes created from high resulution models.
    /// </summary>
    IMeshReducer MeshReducer { get; set; }

    /// <summary>
    /// Builder which creates glTF mesh primitives from rhino meshes and polylines.
    /// </summary>
    IRhGltfMeshPrimitiveBuilder MeshPrimitiveBuilder { get; set; }

    /// <summary>
    /// Instance to create (empty) top-level gltf structures
    /// </summary>
    IGltfV1ComponentFactory ComponentFactory { get; set; }

    /// <summary>
    /// Tools to convert materials from the rhino material format to the gltf format
    /// </summary>
    IGltfV1MaterialUtilities MaterialUtilities { get; set; }

    /// <summary>
    /// <see cref="IMeshJoiner"/> used to create large meshes out of a collection of smaller meshes.
    /// </summary>
    IMeshJoiner MeshJoiner { get; set; }

    /// <summary>
    /// Contains the transforms which will positions <see cref="gltf_node"/>s in the scene.
    /// </summary>
    Dictionary<string, HashSet<Transform>> TransformsPerNamedNode { get; set; }

    /// <summary>
    /// Contains the meshes that are going to be added to the scene.
    /// </summary>
    Dictionary<string, Dictionary<int, List<Mesh>>> MeshesPerMaterialPerNamedNode { get; set; }

    /// <summary>
    /// Contains the polylines that are going to be added to the scene.
    /// The polylines are stored in a step like fashion. The first point stores an arbitray value. Some LineRenderers use this as a visibility flag for the vertex.
    /// </summary>
    Dictionary<string, Dictionary<int, List<Polyline>>> PolylinesPerMaterialPerNamedNode { get; set; }

    /// <summary>
    /// Contains the points that are going to be added to the scene.
    /// </summary>
    Dictionary<string, Dictionary<int, List<Point3d>>> PointPerMaterialPerNamedNode { get; set; }

    /// <summary>
    /// Contains empty nodes that are going to be added to the scene.
    /// </summary>
    HashSet<string> NullNodes { get; set; }

    /// <summary>
    /// Contains materials that are used by added geometry.
    /// </summary>
    Dictionary<int, IMaterial> Materials { get; set; }

    /// <summary>
    /// Indicates whether the user added materials when creating geometry.
    /// </summary>
    bool UsesMaterials { get; set; }

    /// <summary>
    /// Indicates whether the user added hashes only when creating geometry.
    /// </summary>
    bool UsesMaterialHashes { get; set; }

    /// <summary>
    /// Indicates whether the glTF scene has geometry which will be added.
    /// </summary>
    public bool HasGeometry => MeshesPerMaterialPerNamedNode.Count != 0
                               || PolylinesPerMaterialPerNamedNode.Count != 0
                               || PointPerMaterialPerNamedNode.Count != 0;

    #endregion

    #region methods


    /// <summary>
    /// Adds a material to the dictionary.
    /// </summary>
    /// <param name="material"></param>
    /// <param name="materialHash"></param>
    /// <returns></returns>
    /// <exception cref="ArgumentException"></exception>
    private int AddMaterial(IMaterial material, int? materialHash)
    {
      if (material != null && materialHash.HasValue)
        throw new ArgumentException("Specify material or materialHash, but not both.");

      // Geometry added with neither a material nor a hash is filed under key 0.
      if (material != null)
      {
        // UsesMaterials and UsesMaterialHashes are never cleared, so whichever mode is used first
        // holds for the builder's lifetime and the other mode then throws.
        if (UsesMaterialHashes)
          throw new ArgumentException("Do not mix the usage of material and materialHash.");

        UsesMaterials = true;

        // Materials are keyed by GetHashCode, so two materials with equal hash codes share the
        // entry of the first one added.
        var materialHashCode = material.GetHashCode();

        if (!Materials.ContainsKey(materialHashCode)) Materials.Add(materialHashCode, material);

        return materialHashCode;
      }
      else if (materialHash.HasValue)
      {
        if (UsesMaterials)
          throw new ArgumentException("Do not mix the usage of material and materialHash.");

        UsesMaterialHashes = true;
        return materialHash.Value;
      }
      else
        return 0;
    }

    /// <summary>
    /// Adds a <see cref="Polyline"/> to a named node.
    /// The polylines are stored in a step like fashion. The first point stores an arbitray value. Some LineRenderers use this as a visibility flag for the vertex.
    /// </summary>
    /// <param name="polyline">The geometry to be added. Can be null, in which case the input will be ignored (no <see cref="gltf_mesh_prim"/> will be created for this geometry).</param>
    /// <param name="nodeName">The name of the <see cref="gltf_node"/>. Can be null or empty. <see cref="gltf_mesh_prim"/>s with the same name will be assigned to the same node.</param>
    /// <param name="material">Must be null if <paramref name="materialHash"/> is provided.</param>
    /// <param name="materialHash">Must be null if <paramref name="material"/> is provided.</param>
    /// <returns>True if the geometry has is sorted to a node. If <paramref name="polyline"/> is null false is returned.</returns>
    public bool AddPolylineToNamedNode(Polyline polyline, string nodeName, IMaterial material = null, int? materialHash = null)
    {
      if (polyline == null) return false;
      // Null and empty names map to the same node.
      if (nodeName == null) nodeName = "";
      var mat = AddMaterial(material, materialHash);

      if (!PolylinesPerMaterialPerNamedNode.ContainsKey(nodeName))
        PolylinesPerMaterialPerNamedNode.Add(nodeName, new Dictionary<int, List<Polyline>>());

      if (!PolylinesPerMaterialPerNamedNode[nodeName].ContainsKey(mat))
        PolylinesPerMaterialPerNamedNode[nodeName].Add(mat, new List<Polyline> { });

      PolylinesPerMaterialPerNamedNode[nodeName][mat].Add(polyline);
      return true;
    }

    /// <summary>
    /// Adds a <see cref="Mesh"/> to a named node.
    /// </summary>
    /// <param name="mesh">The geometry to be added. Can be null, in which case the input will be ignored.</param>
    /// <param name="nodeName">The name of the <see cref="gltf_node"/>. Can be null or empty. <see cref="gltf_mesh_prim"/>s with the same name will be assigned to the same node.</param>
    /// <param name="material">Must be null if <paramref name="materialHash"/> is provided.</param>
    /// <param name="materialHash">Must be null if <paramref name="material"/> is provided.</param>
    /// <returns>True if the geometry is sorted to a node. If <paramref name="mesh"/> is null false is returned.</returns>
    public bool AddMeshToNamedNode(Mesh mesh, string nodeName, IMaterial material = null, int? materialHash = null)
    {
      if (mesh == null) return false;
      if (nodeName == null) nodeName = "";
      var mat = AddMaterial(material, materialHash);

      if (!MeshesPerMaterialPerNamedNode.ContainsKey(nodeName))
        MeshesPerMaterialPerNamedNode.Add(nodeName, new Dictionary<int, List<Mesh>>());

      if (!MeshesPerMaterialPerNamedNode[nodeName].ContainsKey(mat))
        MeshesPerMaterialPerNamedNode[nodeName].Add(mat, new List<Mesh> { });

      MeshesPerMaterialPerNamedNode[nodeName][mat].Add(mesh);
      return true;
    }

    /// <summary>
    /// Adds a <see cref="Point3d"/> to a named node.
    /// </summary>
    /// <param name="point">The geometry to be added. Can be <see cref="Point3d.Unset"/>, in which case the input will be ignored (no <see cref="gltf_mesh_prim"/> will be created for this geometry).</param>
    /// <param name="nodeName">The name of the <see cref="gltf_node"/>. Can be null or empty. <see cref="gltf_mesh_prim"/>s with the same name will be assigned to the same node.</param>
    /// <param name="material">Must be null if <paramref name="materialHash"/> is provided.</param>
    /// <param name="materialHash">Must be null if <paramref name="material"/> is provided.</param>
    /// <returns>True if the geometry is sorted to a node. If <paramref name="point"/> is unset false is returned.</returns>
    public bool AddPointToNamedNode(Point3d point, string nodeName, IMaterial material = null, int? materialHash = null)
    {
      // Unset is the only point rejected here.
      if (point == Point3d.Unset) return false;
      if (nodeName == null) nodeName = "";
      var mat = AddMaterial(material, materialHash);

      if (!PointPerMaterialPerNamedNode.ContainsKey(nodeName))
        PointPerMaterialPerNamedNode.Add(nodeName, new Dictionary<int, List<Point3d>>());

      if (!PointPerMaterialPerNamedNode[nodeName].ContainsKey(mat))
        PointPerMaterialPerNamedNode[nodeName].Add(mat, new List<Point3d> { });

      PointPerMaterialPerNamedNode[nodeName][mat].Add(point);
      return true;
    }

    /// <summary>
    /// Adds an empty node to be created.
    /// </summary>
    /// <param name="name"></param>
    public void AddNullNode(string name)
    {
      // Unlike geometry names, a null name is not mapped to "" here.
      if (!NullNodes.Contains(name)) NullNodes.Add(name);
    }

    /// <summary>
    /// Creates a list of <see cref="gltf_node"/>s containing the added geometry.
    /// </summary>
    /// <param name="sortByName">Whether the nodes should be sorted according to the <see cref="gltf_node.Name"/> property. Default is false.</param>
    /// <param name="options">Options for the gltf node generation.</param>
    /// <param name="materials">
    /// An <see cref="IRhGltfNodeBuilderMaterials"/> object containing materials to be used in the <see cref="gltf_node"/>s.
    /// This should be used in certain multithreaded scenarios to maximize performance, by creating the materials once,
    /// and using them on multiple <see cref="RhGltfNodeBuilder"/>s, where they are passed as a parameter.
    /// <para>
    /// By default this is null, which means materials are created internally by the <see cref="RhGltfNodeBuilder"/>.
    /// </para>
    /// </param>
    /// <returns></returns>
    /// <exception cref="ArgumentException"></exception>
    public IEnumerable<gltf_node> CreateNodes(bool sortByName, IGltfBuilderOptions options, IRhGltfNodeBuilderMaterials materials = null)
    {
      // These checks follow the modes fixed in AddMaterial. Hashes need an external dictionary to
      // resolve them, while builder-held materials rule one out. If neither mode was used, a
      // dictionary is optional.
      if (UsesMaterialHashes && materials == null)
        throw new ArgumentException("Material hashes were specified when adding geometry, provide a material dictionary.");

      if (UsesMaterials && materials != null)
        throw new ArgumentException("Materials were specified when adding geometry, do not provide a material dictionary.");

      var materialsCache = materials ?? MaterialUtilities.CreateEmptyCache();
      // A supplied materials object is passed as both the source and the cache.
      MaterialUtilities.CreateGltfV1Materials(materials != null ? materials.Materials : Materials, materialsCache);

      // The node sequences below are lazy and only run at the ToList call, after this assignment,
      // so every primitive from this call uses this buffer. A later call replaces it.
      MeshPrimitiveBuilder.Buffer = ComponentFactory.GltfV1Buffer();

      var meshNodes = CreateMeshNodes(materialsCache.GltfMaterials, options);
      var polylineNodes = CreatePolylineNodes(materialsCache.GltfMaterials);
      var pointNodes = CreatePointNodes(materialsCache.GltfMaterials);
      var nullNodes = NullNodes.Select(t => GltfV1ComponentFactory.GltfV1Node(null, t));

      // Node order before any sorting is mesh, polyline, point, then null nodes.
      var combinedNodes = meshNodes.Concat(polylineNodes).Concat(pointNodes).Concat(nullNodes).ToList();

      if (sortByName)
        return combinedNodes.OrderBy(t =>
                   {
                     // Names that are null or not integers sort as -1, ahead of every non-negative
                     // numeric name. OrderBy is stable, so ties keep the order above. Example:
                     // "3", "a", "1" becomes "a", "1", "3".
                     return (t.Name == null || !int.TryParse(t.Name, out var name)) ? -1 : name;
                   }).ToList();

      return combinedNodes;
    }

    /// <summary>
    /// Converts a dictionary of structure Key:NodeName Value:Dictionary[Key:MaterialHash Value:geometry] into an enumerable an iterates it as a collection of Tuple[NodeName,MaterialHash,geometry].
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="dict"></param>
    /// <returns></returns>
    private IEnumerable<Tuple<string, int, T>> IterateObjectsPerMaterialPerNamedNode<T>(Dictionary<string, Dictionary<int, List<T>>> dict)
    {
      foreach (var pair in dict)
      {
        var name = pair.Key;
        var materialDict = pair.Value;

        foreach (var pair_m in materialDict)
        {
          var material = pair_m.Key;
          var geometry = pair_m.Value;

          foreach (var mesh in geometry) yield return new Tuple<string, int, T>(name, material, mesh);
        }
      }
    }

    /// <summary>
    /// Converts a dictionary of structure Key:NodeName Value:Dictionary[Key:MaterialHash Value:geometry] into an enumerable an iterates it as a collection of Tuple[NodeName,MaterialHash,Mesh].
    /// </summary>
    /// <param name="dict"></param>
    /// <param name="mergeMeshes"></param>
    /// <returns></returns>
    private IEnumerable<Tuple<string, int, Mesh>> IterateMeshesPerMaterialPerNamedNode(Dictionary<string, Dictionary<int, List<Mesh>>> dict, bool mergeMeshes)
    {
      foreach (var pair in dict)
      {
        var name = pair.Key;
        var materialDict = pair.Value;

        foreach (var pair_m in materialDict)
        {
          var material = pair_m.Key;
          // Joining happens within a single name and material key, so merged meshes never span
          // nodes or materials. The split step still runs on its output.
          var meshes = mergeMeshes ? MeshJoiner.JoinMeshesToMaxVertexCount(pair_m.Value, MAX_VERTEX_COUNT) : pair_m.Value;

          foreach (var mesh in meshes) yield return new Tuple<string, int, Mesh>(name, material, mesh);
        }
      }
    }

    /// <summary>
    /// Creates a collection of nodes based on a collection of mesh primitives and a list of names.
    /// the lists must have the same number of entries, as the geometry with name and material is clustered at the same index in the lists.
    /// </summary>
    /// <param name="names"></param>
    /// <param name="primitives"></param>
    /// <returns></returns>
    private IEnumerable<gltf_node> CreateNodesFromPrimitives(IEnumerable<string> names, IEnumerable<gltf_mesh_prim> primitives)
    {
      var namedPrimitives = new Dictionary<string, List<gltf_mesh_prim>> { };
      // Names must yield exactly one entry per primitive, in the same order. The name is read
      // before advancing, so this first MoveNext positions on the first name.
      var enumNames = names.GetEnumerator();
      enumNames.MoveNext();

      foreach (var p in primitives)
      {
        var name = enumNames.Current;
        enumNames.MoveNext();

        if (namedPrimitives.ContainsKey(name))
          namedPrimitives[name].Add(p);
        else namedPrimitives[name] = new List<gltf_mesh_prim>() { p };
      }

      // All primitives with the same name go into one glTF mesh and one node, in order of each
      // name's first appearance.
      foreach (var pair in namedPrimitives)
      {
        var name = pair.Key;
        var prim = pair.Value;
        gltf_mesh mesh = ComponentFactory.GltfV1Mesh(prim);
        var node = CreateTransformedGltfNode(mesh, name);
        yield return node;
      }
    }

    /// <summary>
    /// Converts <see cref="Mesh"/>es in the <see cref="MeshesPerMaterialPerNamedNode"/> dictionary into a collection of <see cref="gltf_node"/>s.
    /// </summary>
    /// <param name="gltf_materials"></param>
    /// <param name="options"></param>
    /// <returns></returns>
    private IEnumerable<gltf_node> CreateMeshNodes(Dictionary<int, gltf_material> gltf_materials, IGltfBuilderOptions options)
    {
      var meshRefs = IterateMeshesPerMaterialPerNamedNode(MeshesPerMaterialPerNamedNode, options.MergeMeshes);

      var meshRefsSplit = SplitLargeMeshes(meshRefs);

      var primitives = meshRefsSplit.Select<Tuple<string, int, Mesh>, gltf_mesh_prim>(t =>
                                     {
                                       var mat = t.Item2;
                                       // A key with no glTF material, such as 0 for geometry added
                                       // without one, yields a null material.
                                       gltf_material gltf_mat = gltf_materials.ContainsKey(mat) ? gltf_materials[mat] : null;
                                       return MeshPrimitiveBuilder.CreateMeshPrimitive(t.Item3, gltf_mat, options);
                                     });

      // The names are produced by enumerating meshRefsSplit a second time, so joining and
      // splitting run once for the primitives and once again here.
      var names = meshRefsSplit.Select(t => t.Item1);
      return CreateNodesFromPrimitives(names, primitives);
    }

    /// <summary>
    /// Splits <see cref="Mesh"/>es that contain too many vertices into smaller meshes.
    /// </summary>
    /// <param name="it"></param>
    /// <returns></returns>
    private IEnumerable<Tuple<string, int, Mesh>> SplitLargeMeshes(IEnumerable<Tuple<string, int, Mesh>> it)
    {
      foreach (var tuple in it)
      {
        var mesh = tuple.Item3;

        // A mesh over the limit is replaced by the reducer's pieces, each keeping the name and
        // material key of the original.
        if (mesh.Vertices.Count > MAX_VERTEX_COUNT)
        {
          // split
          var splitted = MeshReducer.SplitAndReduceToMaxVertexCount(mesh, MAX_VERTEX_COUNT, MeshReductionStrategy.ReducePriorSplit);

          foreach (var m in splitted)
          {
            yield return new Tuple<string, int, Mesh>(tuple.Item1, tuple.Item2, m);
          }
        }
        // just use as is
        else yield return tuple;
      }
    }

    /// <summary>
    /// Converts <see cref="Polyline"/>es in the <see cref="PolylinesPerMaterialPerNamedNode"/> dictionary into a collection of <see cref="gltf_node"/>s.
    /// </summary>
    /// <param name="gltf_materials"></param>
    /// <returns></returns>
    private IEnumerable<gltf_node> CreatePolylineNodes(Dictionary<int, gltf_material> gltf_materials)
    {
      var polylineRef = IterateObjectsPerMaterialPerNamedNode(PolylinesPerMaterialPerNamedNode);

      var polylineRefSplit = SplitLargePolylines(polylineRef);

      var polylines = polylineRefSplit.Select(t =>
                                      {
                                        var mat = t.Item2;
                                        gltf_material gltf_mat = gltf_materials.ContainsKey(mat) ? gltf_materials[mat] : null;
                                        return new Tuple<Polyline, gltf_material>(t.Item3, gltf_mat);
                                      });

      var prims = MeshPrimitiveBuilder.CreateLinePrimitives(polylines);
      var names = polylineRefSplit.Select(t => t.Item1);
      return CreateNodesFromPrimitives(names, prims);
    }

    /// <summary>
    /// Splits <see cref="Polyline"/>es that contain too many vertices into smaller meshes.
    /// </summary>
    /// <param name="it"></param>
    /// <returns></returns>
    private IEnumerable<Tuple<string, int, Polyline>> SplitLargePolylines(IEnumerable<Tuple<string, int, Polyline>> it)
    {
      foreach (var tuple in it)
      {
        var polyline = tuple.Item3;

        if (PolylineNeedsSplitting(polyline))
        {
          // split
          var splitted = SplitPolyline(polyline);

          foreach (var m in splitted)
            yield return new Tuple<string, int, Polyline>(tuple.Item1, tuple.Item2, m);
        }
        else yield return tuple;
      }
    }

    /// <summary>
    /// Converts points in the <see cref="PointPerMaterialPerNamedNode"/> dictionary into a collection of <see cref="gltf_node"/>s.
    /// </summary>
    /// <param name="gltf_materials"></param>
    /// <returns></returns>
    private IEnumerable<gltf_node> CreatePointNodes(Dictionary<int, gltf_material> gltf_materials)
    {
      var pointRefs = IterateObjectsPerMaterialPerNamedNode(PointPerMaterialPerNamedNode);

      var points = pointRefs.Select(t =>
                            {
                              var mat = t.Item2;
                              gltf_material gltf_mat = gltf_materials.ContainsKey(mat) ? gltf_materials[mat] : null;
                              return new Tuple<Point3d, gltf_material>(t.Item3, gltf_mat);
                            });

      var prims = MeshPrimitiveBuilder.CreatePointPrimitives(points);
      var names = pointRefs.Select(t => t.Item1);
      return CreateNodesFromPrimitives(names, prims);
    }

    /// <summary>
    /// Indicates whether a polyline has too many vertices and needs to be sperated into smaller polylines.
    /// </summary>
    /// <param name="pl"></param>
    /// <returns></returns>
    private bool PolylineNeedsSplitting(Polyline pl)
    {
      return pl.Count > MAX_VERTEX_COUNT;
    }

    /// <summary>
    /// Splits a singe polyline into smaller polylines based on the <see cref="MAX_VERTEX_COUNT"/> setting.
    /// </summary>
    /// <param name="polylineToSplit"></param>
    /// <returns>The resulting polylines.</returns>
    private List<Polyline> SplitPolyline(Polyline polylineToSplit)
    {
      var ls = new List<Polyline>();
      var stepSize = MAX_VERTEX_COUNT - 1;
      // Consecutive pieces share one point, the last of one piece being the first of the next, so
      // no segment is lost and each piece adds at most 65534 new points. Example: 65536 points
      // give ceil(65535 / 65534) = 2 runs, covering indices 0..65534 and 65534..65535.
      var runs = (int)Math.Ceiling((double)(polylineToSplit.Count - 1) / stepSize);

      for (int i = 0; i < runs; i++)
      {
        int first = i * stepSize;
        int last = first + stepSize + 1;

        // Clamps the final run to the end of the polyline, so first + count never passes Count and
        // GetRange stays in range.
        if (last > polylineToSplit.Count - 1)
          last = polylineToSplit.Count;

        int count = last - first;
        var pl = new Polyline(polylineToSplit.GetRange(first, count));
        ls.Add(pl);
      }
      return ls;
    }

    /// <summary>
    /// Creates a node with a transformation matrix based on a mesh and a name.
    /// </summary>
    /// <param name="gltf_mesh"></param>
    /// <param name="nodeName"></param>
    /// <returns></returns>
    private gltf_node CreateTransformedGltfNode(gltf_mesh gltf_mesh, string nodeName)
    {
      gltf_node node = null;

      if (TransformsPerNamedNode.TryGetValue(nodeName, out var transforms))
      {
        // With several transforms the mesh is instanced: a parent node with the node name holds
        // one child per transform, each child referencing the same glTF mesh.
        if (transforms.Count > 1)
        {
          var nodes = new List<gltf_node>();

          foreach (var t in transforms)
          {
            var innerNode = ComponentFactory.GltfV1Node(gltf_mesh, t.ToFloatArray(false), nodeName);
            nodes.Add(innerNode);
          }

          node = ComponentFactory.GltfV1Node(nodes, nodeName);
        }
        else
        {
          // Reached with exactly one transform, or with an empty set, in which case ElementAt(0)
          // throws ArgumentOutOfRangeException.
          var t = transforms.ElementAt(0);
          node = ComponentFactory.GltfV1Node(gltf_mesh, t.ToFloatArray(false), nodeName);
        }
      }
      else
      {
        // No transform was set under this name, so the node gets a null matrix.
        node = ComponentFactory.GltfV1Node(gltf_mesh, null, nodeName);
      }

      return node;
    }

    /// <summary>
    /// <para>Adds Transformation to a specific node.</para>
    /// <para>
    /// If there are already 1 or more transforms for the named node they will be replaced by the new transforms.
    /// In any case all previously added geometry will be transformed when the nodes are created.
    /// </para>
    /// </summary>
    /// <param name="transforms"></param>
    /// <param name="nodeName"></param>
    public void SetTransformationsForNamedNode(HashSet<Transform> transforms, string nodeName)
    {
      // Stores the caller's set itself, so later changes to that set show up in the created nodes.
      // Geometry added with a null name is filed under "", so its transforms must be set under "".
      // A null nodeName throws from the dictionary. The HashSet collapses duplicate transforms.
      TransformsPerNamedNode[nodeName] = transforms;
    }

    /// <summary>
    /// Tests whether or not a transformation exists for a named node.
    /// </summary>
    /// <param name="nodeName"></param>
    /// <returns></returns>
    public bool HasTransformationsForNamedNode(string nodeName)
    {
      return TransformsPerNamedNode.ContainsKey(nodeName);
    }

    /// <summary>
    /// Returns all transformations for a named node. If the named node has no known transforms the identity is returned.
    /// </summary>
    /// <param name="nodeName"></param>
    /// <returns></returns>
    public HashSet<Transform> GetTransformationsForNamedNode(string nodeName)
    {
      if (HasTransformationsForNamedNode(nodeName))
        return TransformsPerNamedNode[nodeName];
      else
        return new HashSet<Transform>() { Transform.Identity };
    }

    #endregion

    #region consts

    /// <summary>
    /// With at most 65535 vertices per piece, every vertex index 0..65534 fits in an unsigned
    /// 16-bit value. Meshes and polylines are split to this count; points are never split.
    /// </summary>
    public static readonly int MAX_VERTEX_COUNT = UInt16.MaxValue;

    #endregion
  }

}
