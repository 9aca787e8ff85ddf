/*
 * Gathers meshes, polylines and points under dot-separated node names into a tree of NamedNode
 * objects, then turns that tree into nested glTF v1 nodes. Each Add call walks or extends the tree
 * through GetOrCreateNamedNode. It records the material by hash code in Materials and stores the
 * object with its transformation set on the node it reached. CreateNodes builds one Context
 * holding those materials and the three injected services. Every NamedNode then converts itself
 * recursively with that Context, handing its own objects to a builder it takes from the typed
 * factory and releases afterwards.
 */
using ElviDex.Public.Gltf;
using ElviDex.Public.Material;
using ElviDex.Public.Rhino.Misc;
using Rhino.Geometry;
using System.Collections.Generic;
using System.Linq;

namespace ElviDex.Public.Rhino.Gltf
{
    public class RhGltfHierarchicalNodeBuilder : IRhGltfHierarchicalNodeBuilder
    {
        #region Private classes
        /// <summary>
        /// A helper class to keep track of child nodes when the user nodes are separated by . making up a hierarchical structure.
        /// </summary>
        private class NamedNode
        {
            public NamedNode(string name)
            {
                Name = name;
                Children = new Dictionary<string, NamedNode>();
                Meshes = new List<GeometricObject<Mesh>>();
                Polylines = new List<GeometricObject<Polyline>>();
                Points = new List<GeometricObject<Point3d>>();
            }

            public string Name
            {
                get; private set;
            }

            public Dictionary<string, NamedNode> Children
            {
                get; private set;
            }

            public List<GeometricObject<Mesh>> Meshes
            {
                get; private set;
            }

            public List<GeometricObject<Polyline>> Polylines
            {
                get; private set;
            }

            public List<GeometricObject<Point3d>> Points
            {
                get; private set;
            }

            /// <summary>
            /// A node reached only as an intermediate segment holds no objects, so it yields no
            /// geometry node.
            /// </summary>
            public bool HasGeometry
            {
                get
                {
                    return Meshes.Count > 0 || Polylines.Count > 0 || Points.Count > 0;
                }
            }

            /// <summary>
            /// Builds the children first, depth-first, then appends one unnamed node wrapping this
            /// level's objects as the last child, and wraps the list in a node named Name. For the
            /// names "a" and "a.b", node "a" gets child "b" followed by the geometry node holding
            /// a's own objects.
            /// </summary>
            public IGltfV1Node CreateNode(IGltfBuilderOptions options, Context context)
            {
                var childNodes = Children.Select(c => c.Value.CreateNode(options, context)).ToList();

                if (HasGeometry)
                {
                    // Create geometric nodes
                    var geometricNodes = CreateGeometricNodes(options, context).ToList();

                    var node = context.GltfV1ComponentFactory.GltfV1Node(geometricNodes);
                    childNodes.Add(node);
                }
                return context.GltfV1ComponentFactory.GltfV1Node(childNodes, Name);
            }

            /// <summary>
            /// Groups objects inside one builder by a key string. Objects with a null or empty
            /// transformation set share "no_transformations", and the rest are keyed by the hash
            /// code of their set. Because the set is registered again for every object, the last
            /// object with a given key decides the set that key carries. The builder goes back to
            /// the factory only after its CreateNodes has produced the result.
            /// </summary>
            private IEnumerable<IGltfV1Node> CreateGeometricNodes(IGltfBuilderOptions options, Context context)
            {
                var builder = context.RhGltfNodeBuilderTypedFactory.Create();
                foreach (var mesh in Meshes)
                {
                    var transformationsHash = "no_transformations";
                    if (mesh.Transformations != null && mesh.Transformations.Count > 0)
                    {
                        transformationsHash = context.RhTransformUtilities.GetTransformListHashCode(mesh.Transformations).ToString();
                        builder.SetTransformationsForNamedNode(mesh.Transformations, transformationsHash);
                    }
                    builder.AddMeshToNamedNode(mesh.Object, transformationsHash, null, mesh.MaterialHash);
                }

                foreach (var polyline in Polylines)
                {
                    var transformationsHash = "no_transformations";
                    if (polyline.Transformations != null && polyline.Transformations.Count > 0)
                    {
                        transformationsHash = context.RhTransformUtilities.GetTransformListHashCode(polyline.Transformations).ToString();
                        builder.SetTransformationsForNamedNode(polyline.Transformations, transformationsHash);
                    }
                    builder.AddPolylineToNamedNode(polyline.Object, transformationsHash, null, polyline.MaterialHash);
                }

                foreach (var point in Points)
                {
                    var transformationsHash = "no_transformations";
                    if (point.Transformations != null && point.Transformations.Count > 0)
                    {
                        transformationsHash = context.RhTransformUtilities.GetTransformListHashCode(point.Transformations).ToString();
                        builder.SetTransformationsForNamedNode(point.Transformations, transformationsHash);
                    }
                    builder.AddPointToNamedNode(point.Object, transformationsHash, null, point.MaterialHash);
                }

                var gltfNodes = builder.CreateNodes(false, options, context);

                context.RhGltfNodeBuilderTypedFactory.Release(builder);

                return gltfNodes;
            }
        }

        /// <summary>
        /// Struct to retain materials and transformations of a geometric object.
        /// </summary>
        private struct GeometricObject<T>
        {
            public T Object;
            public int MaterialHash;
            public HashSet<Transform> Transformations;
        }

        /// <summary>
        /// Created fresh by each CreateNodes call and passed down the whole tree. GltfMaterials and
        /// GltfTextures therefore start empty per call and are shared by every NamedNode during it.
        /// Materials is the builder's own dictionary.
        /// </summary>
        private class Context : IRhGltfNodeBuilderMaterials, IGltfV1MaterialUtilitiesCache
        {
            public Dictionary<int, IMaterial> Materials { get; set;} 
            public IGltfV1ComponentFactory GltfV1ComponentFactory;
            public Dictionary<int, IGltfV1Material> GltfMaterials { get; } = new Dictionary<int, IGltfV1Material>();
            public IRhGltfNodeBuilderTypedFactory RhGltfNodeBuilderTypedFactory;
            public IRhTransformUtilities RhTransformUtilities;
            public Dictionary<ITexture, IGltfV1Texture> GltfTextures { get; } = new Dictionary<ITexture, IGltfV1Texture>();
        }
        #endregion

        #region Members
        /// <summary>
        /// Maps a material hash to the first material seen with it; hash 0 means no material and is
        /// never stored.
        /// </summary>
        private Dictionary<int, IMaterial> Materials = new Dictionary<int, IMaterial>();
        /// <summary>
        /// Roots of the name tree, keyed by the first name segment.
        /// </summary>
        private Dictionary<string, NamedNode> NamedNodes = new Dictionary<string, NamedNode>();
        #endregion

        #region Constructors
        public RhGltfHierarchicalNodeBuilder(IGltfV1ComponentFactory gltfV1ComponentFactory, 
            IRhGltfNodeBuilderTypedFactory rhGltfNodeBuilderTypedFactory,
            IRhTransformUtilities rhTransformUtilities)
        {
            GltfV1ComponentFactory = gltfV1ComponentFactory;
            RhGltfNodeBuilderTypedFactory = rhGltfNodeBuilderTypedFactory;
            RhTransformUtilities = rhTransformUtilities;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Retrieves a named node, given its hierarchical name. Named nodes are split at '.'
        /// </summary>
        /// <param name="nodes"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        private NamedNode GetOrCreateNamedNode(Dictionary<string, NamedNode> nodes, string name)
        {
            var parts = name.Split('.');
            var part = parts[0];
            if( !nodes.TryGetValue(part, out NamedNode n))
            {
                n = new NamedNode(part);
                nodes[part] = n;
            }
            if( parts.Length <= 1)
            {
                // We are done, return node
                return n;
            }
            else
            {
                // Continue recursively
                var remainder = string.Join(".", parts.Skip(1));
                return GetOrCreateNamedNode(n.Children, remainder);
            }
        }

        private IGltfV1ComponentFactory GltfV1ComponentFactory { get; set; }
        private IRhGltfNodeBuilderTypedFactory RhGltfNodeBuilderTypedFactory { get; set; }
        private IRhTransformUtilities RhTransformUtilities { get; set; }
        #endregion

        #region Public methods
        /// <summary>
        /// Each root entry is created by an Add call that also stores an object, so any root means
        /// at least one object was added.
        /// </summary>
        public bool HasGeometry
        {
            get
            {
                return NamedNodes.Count > 0;
            }
        }

        /// <summary>
        /// Given a material, this method records it and returns the material's hashcode
        /// </summary>
        /// <param name="material"></param>
        /// <returns></returns>
        private int AddMaterial(IMaterial material)
        {
            var materialHash = 0;
            if( material != null)
            {
                materialHash = material.GetHashCode();
            }

            if (materialHash != 0 && !Materials.ContainsKey(materialHash))
                Materials.Add(materialHash, material);

            return materialHash;
        }

        /// <summary>
        /// Returns true in every case. A null name becomes "", which Split turns into one empty
        /// segment and so a root keyed by "".
        /// </summary>
        public bool AddMesh(Mesh mesh, string nodeName, IMaterial material, HashSet<Transform> transformations)
        {
            if (nodeName == null)
                nodeName = "";

            var node = GetOrCreateNamedNode(NamedNodes, nodeName);
            
            var materialHash = AddMaterial(material);
            var g = new GeometricObject<Mesh>()
            {
                Object = mesh,
                MaterialHash = materialHash,
                Transformations = transformations,
            };

            node.Meshes.Add(g);

            return true;
        }

        public bool AddPoint(Point3d point, string nodeName, IMaterial material, HashSet<Transform> transformations)
        {
            if (nodeName == null)
                nodeName = "";

            var node = GetOrCreateNamedNode(NamedNodes, nodeName);

            var materialHash = AddMaterial(material);
            GeometricObject<Point3d> g = new GeometricObject<Point3d>()
            {
                Object = point,
                MaterialHash = materialHash,
                Transformations = transformations
            };
            node.Points.Add(g);

            return true;
        }

        public bool AddPolyline(Polyline polyline, string nodeName, IMaterial material, HashSet<Transform> transformations)
        {
            if (nodeName == null)
                nodeName = "";

            var node = GetOrCreateNamedNode(NamedNodes, nodeName);

            var materialHash = AddMaterial(material);
            var g = new GeometricObject<Polyline>()
            {
                Object = polyline,
                MaterialHash = materialHash,
                Transformations = transformations,
            };

            node.Polylines.Add(g);
            return true;
        }
        
        /// <summary>
        /// Produces one top-level node per distinct first name segment. ToList runs every
        /// conversion now, so enumerating the result twice does not rebuild the nodes.
        /// </summary>
        public IEnumerable<IGltfV1Node> CreateNodes(IGltfBuilderOptions options)
        {
            Context context = new Context()
            {
                Materials = Materials,
                GltfV1ComponentFactory = GltfV1ComponentFactory,
                RhGltfNodeBuilderTypedFactory = RhGltfNodeBuilderTypedFactory,
                RhTransformUtilities = RhTransformUtilities,
            };
            return NamedNodes
                .Select(n => n.Value.CreateNode(options, context))
                .ToList();
        }
        #endregion
    }
}
