/*
 * Collects Rhino meshes by node name and material, splitting each into pieces below 65535
 * vertices, and turns them into glTF nodes. AddMeshToNamedNode files the pieces under the name and
 * the material's hash code, and SetTransformationsForNamedNode registers a transformation set for
 * a name. CreateNodes converts the recorded materials and their textures and joins each group's
 * pieces into meshes under the same vertex count. It emits one node per registered transformation,
 * or one node when the name has none.
 */
using ElviDex.Public.Gltf;
using ElviDex.Public.Logging;
using ElviDex.Public.Rhino;
using ElviDex.Public.Material;
using Rhino.Geometry;
using System.Collections.Generic;
using System.Linq;

namespace ElviDex.Public.Rhino.Gltf
{
    public class RhGltfNodeFromMeshBuilder : IRhGltfNodeFromMeshBuilder
    {
        #region Private members
        private IMeshReducer MeshReducer { get; set; }
        private IMeshJoiner MeshJoiner { get; set; }
        private IRhGltfMeshPrimitiveBuilder MeshPrimitiveBuilder { get; set; }
        private IGltfV1ComponentFactory ComponentFactory { get; set; }
        /// <summary>
        /// A name without an entry here gets a single node rather than one per transform.
        /// </summary>
        private Dictionary<string, HashSet<Transform>> TransformsPerNamedNode { get; set; }
        /// <summary>
        /// Node name, then material hash (0 for none), to the mesh pieces filed there.
        /// </summary>
        private Dictionary<string, Dictionary<int, List<Mesh>>> MeshesPerMaterialPerNamedNode { get; set; }
        private Dictionary<int, IMaterial> Materials { get; set; }
        #endregion

        #region Public methods
        public RhGltfNodeFromMeshBuilder(IMeshReducer meshReducer, IMeshJoiner meshJoiner, IRhGltfMeshPrimitiveBuilder meshPrimitiveBuilder, IGltfV1ComponentFactory componentFactory)
        {
            MeshReducer = meshReducer;
            MeshJoiner = meshJoiner;
            MeshPrimitiveBuilder = meshPrimitiveBuilder;
            ComponentFactory = componentFactory;

            TransformsPerNamedNode = new Dictionary<string, HashSet<Transform>>();
            MeshesPerMaterialPerNamedNode = new Dictionary<string, Dictionary<int, List<Mesh>>>();
            Materials = new Dictionary<int, IMaterial>();
        }

        public string LogMessageScope => "RhGltfNodeFromMeshFactory";

        public bool HasMeshes
        {
            get
            {
                return MeshesPerMaterialPerNamedNode.Count != 0;
            }
        }

        /// <summary>
        /// Records nothing and returns false when the reducer returns null. Otherwise repeated
        /// calls with the same name and material append to one list. 65535 is the largest value a
        /// 16-bit unsigned index holds.
        /// </summary>
        public bool AddMeshToNamedNode(Mesh mesh, string nodeName, IMaterial material)
        {
            // Reduce the mesh if it is too large
            var splitMeshes = MeshReducer.SplitAndReduceToMaxVertexCount(mesh, 65535, MeshReductionStrategy.PROPORTIONAL);
            if (splitMeshes == null)
            {
                return false;
            }

            if (nodeName == null)
                nodeName = "";

            int materialHash = 0;
            if (material != null)
            {
                materialHash = material.GetHashCode();
            }

            // Hash 0 is never stored, which lets CreateNodes read key 0 as no material.
            if (materialHash != 0 && !Materials.ContainsKey(materialHash))
                Materials.Add(materialHash, material);

            if (!MeshesPerMaterialPerNamedNode.ContainsKey(nodeName))
                MeshesPerMaterialPerNamedNode.Add(nodeName, new Dictionary<int, List<Mesh>>());

            if (!MeshesPerMaterialPerNamedNode[nodeName].ContainsKey(materialHash))
                MeshesPerMaterialPerNamedNode[nodeName].Add(materialHash, new List<Mesh>());

            MeshesPerMaterialPerNamedNode[nodeName][materialHash].AddRange(splitMeshes);
            return true;
        }

        /// <summary>
        /// Assigns a new buffer to MeshPrimitiveBuilder before any primitive is built, so all
        /// primitives of one call share it.
        /// </summary>
        public IEnumerable<IGltfV1Node> CreateNodes(IGltfBuilderOptions options)
        {
            var nodes = new List<IGltfV1Node>();

            // Add textures
            var textures = new HashSet<ITexture>(Materials.SelectMany(p => p.Value.Textures));
            var gltf_texture_map = new Dictionary<ITexture, IGltfV1Texture>();

            foreach(var texture in textures)
            {
                if (texture.HasValidUri)
                {
                    var gltfImage = ComponentFactory.GltfV1Image(texture.Uri.OriginalString, null);
                    var gltfTexture = ComponentFactory.GltfV1Texture(gltfImage);
                    gltf_texture_map.Add(texture, gltfTexture);
                }
                else if( texture.HasValidBitmap)
                {
                    System.Drawing.Bitmap bitmap = texture.Bitmap;
                    var gltfImage = ComponentFactory.GltfV1Image(bitmap, "image/png");
                    var gltfTexture = ComponentFactory.GltfV1Texture(gltfImage);
                    gltf_texture_map.Add(texture, gltfTexture);
                }
            }

            var gltfMaterials = Materials.Select(p => new { Key = p.Key, Value = ComponentFactory.GltfV1Material(p.Value, gltf_texture_map) })
                .ToDictionary(p => p.Key, p => p.Value);

            // Create the buffer
            MeshPrimitiveBuilder.Buffer = ComponentFactory.GltfV1Buffer();

            // Create node for each material per named node
            foreach (var namedNode in MeshesPerMaterialPerNamedNode.Keys)
            {
                var materialsForNamedNode = MeshesPerMaterialPerNamedNode[namedNode];
                foreach(int keyMat in materialsForNamedNode.Keys)
                {
                    // Materials
                    IGltfV1Material material = null;
                    // Key 0 marks meshes added without a material, so their primitives get a null
                    // material. Any other key exists in gltfMaterials because AddMeshToNamedNode
                    // stored it.
                    if (keyMat != 0)
                    {
                        material = gltfMaterials[keyMat];
                    }

                    // Meshes
                    var meshes = materialsForNamedNode[keyMat];

                    // Join all split meshes to a single one, but make sure that final mesh is still subdivided into segments of vertex counts smaller than maximum
                    // to keep WebGL at least working in most cases
                    var joinedMeshes = MeshJoiner.JoinMeshesToMaxVertexCount(meshes, 65535);

                    // Create mesh primitives of the joinedMeshes
                    var meshPrimitives = joinedMeshes.Select(m => MeshPrimitiveBuilder.CreateMeshPrimitive(m, material, options)).ToList();

                    // Create mesh object containing all joined mesh primitives
                    var gltfMeshObject = ComponentFactory.GltfV1Mesh(meshPrimitives, namedNode);

                    // Every node made here refers to the same mesh object and differs only in its
                    // matrix. Multiply(TransformZUpToYUp, rhTransform) applies rhTransform first
                    // and then the rotation, so a point moved to (0,0,1) ends at (0,1,0). An empty
                    // registered set produces no node for this mesh.
                    if (TransformsPerNamedNode.ContainsKey(namedNode))
                    {
                        // Create glTF nodes for each transformation
                        var rhTransforms = TransformsPerNamedNode[namedNode];
                        foreach (var rhTransform in rhTransforms)
                        {
                            // we share the same mesh between all nodes.
                            var gltfTransform = rhTransform;
                            if (!options.UseGlTFv1)
                                gltfTransform = Transform.Multiply(TransformZUpToYUp, rhTransform);
                            nodes.Add(ComponentFactory.GltfV1Node(gltfMeshObject, gltfTransform.ToFloatArray(false), namedNode));
                        }
                    }
                    else
                    {
                        // always set a matrix - if this has no transformation set, it would be not glTF-compliant
                        if (options.UseGlTFv1)
                            nodes.Add(ComponentFactory.GltfV1Node(gltfMeshObject, null, namedNode));
                        else
                            nodes.Add(ComponentFactory.GltfV1Node(gltfMeshObject, TransformZUpToYUp.ToFloatArray(false), namedNode));
                    }
                }
            }

            return nodes;
        }

        /// <summary>
        /// Sets the transformations for a given named node.
        /// If a named node has any geometry belonging to it, it is required to call this method.
        /// </summary>
        /// <param name="transforms"></param>
        /// <param name="nodeName"></param>
        public void SetTransformationsForNamedNode(HashSet<Transform> transforms, string nodeName)
        {
            // Replaces any earlier set for the name and stores the caller's set itself, so later
            // changes to it show up in CreateNodes.
            TransformsPerNamedNode[nodeName] = transforms;
        }

        public bool HasTransformationsForNamedNode(string nodeName)
        {
            return TransformsPerNamedNode.ContainsKey(nodeName);
        }

        public HashSet<Transform> GetTransformationsForNamedNode(string nodeName)
        {
            if (HasTransformationsForNamedNode(nodeName))
            {
                return TransformsPerNamedNode[nodeName];
            }

            // The identity-only set is new on each call and is not stored.
            return new HashSet<Transform>() { Transform.Identity };
        }
        #endregion

        #region Private variables and methods

        /// <summary>
        /// Rotates the Z axis onto the Y axis about the origin, turning Rhino's Z-up frame into
        /// glTF's Y-up frame; for example (0,0,1) becomes (0,1,0).
        /// </summary>
        private static Transform TransformZUpToYUp = Transform.Rotation(new Vector3d(0,0,1), new Vector3d(0,1,0), new Point3d(0,0,0));
        #endregion
    }
}
