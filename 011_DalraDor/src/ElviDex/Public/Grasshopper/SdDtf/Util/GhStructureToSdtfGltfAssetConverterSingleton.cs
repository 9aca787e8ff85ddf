/*
 * Turns the geometry in the data trees of sdTF chunks into one glTF asset. Each item is unwrapped
 * from its Grasshopper wrapper, and meshes, polylines and points go into a node builder under a
 * node named after their chunk. The built nodes are then wrapped in a single root node that
 * carries a Z-up to Y-up rotation. The builder comes from a typed factory and is handed back to it
 * when the call ends, even if building throws.
 */
using System.Collections.Generic;
using Rhino.Geometry;
using ElviDex.Public.Gltf;
using ElviDex.Public.Grasshopper.Utilities;
using ElviDex.Public.Rhino.Gltf;

namespace ElviDex.Public.Grasshopper.SdDtf.Util
{
    /// <inheritdoc />
    public class GhStructureToSdtfGltfAssetConverterSingleton : IGhStructureToSdtfGltfAssetConverter
    {
        /// <summary>
        /// Rotation about the origin that takes the Z axis onto the Y axis. It is built once and
        /// shared by every call.
        /// </summary>
        private static readonly Transform TransformZUpToYUp = Transform.Rotation(new Vector3d(0, 0, 1), new Vector3d(0, 1, 0), Point3d.Origin);

        public GhStructureToSdtfGltfAssetConverterSingleton(IRhGltfNodeBuilderTypedFactory rhGltfNodeBuilderTypedFactory,
            IGltfV1ComponentFactory gltfV1ComponentFactory, IGhCasting ghCasting)
        {
            RhGltfNodeBuilderTypedFactory = rhGltfNodeBuilderTypedFactory;
            GltfV1ComponentFactory = gltfV1ComponentFactory;
            GhCasting = ghCasting;
        }

        private IRhGltfNodeBuilderTypedFactory RhGltfNodeBuilderTypedFactory { get; }

        private IGltfV1ComponentFactory GltfV1ComponentFactory { get; }

        private IGhCasting GhCasting { get; }

        /// <inheritdoc />
        public IGltfV1Asset CreateAssetFromChunkInputs(IEnumerable<IGhSdDtfChunkData> chunkInputs)
        {
            var builder = RhGltfNodeBuilderTypedFactory.Create();
            try
            {
                foreach (var chunk in chunkInputs)
                {
                    // AllData(true) skips null items, so only present goo reaches the unwrap.
                    foreach (var goo in chunk.GH_Structure.AllData(true))
                    {
                        object geometry = null;
                        // Items that cannot be unwrapped are skipped instead of failing the whole
                        // asset.
                        if (!GhCasting.UnwrapObjectFromGrasshopper(goo, ref geometry))
                            continue;
                        // Only Mesh, Polyline and Point3d are kept. Any other unwrapped geometry,
                        // such as a Brep or a Curve, is dropped without a message.
                        if (geometry is Mesh mesh)
                            builder.AddMeshToNamedNode(mesh, chunk.Name);
                        else if (geometry is Polyline polyline)
                            builder.AddPolylineToNamedNode(polyline, chunk.Name);
                        else if (geometry is Point3d point)
                            builder.AddPointToNamedNode(point, chunk.Name);
                    }
                }

                // Coordinate system conversion from Rhino (Z up) to glTF (Y up)
                var nodes = builder.CreateNodes(true, GltfV1ComponentFactory.GltfBuilderOptions(false, false));
                // The chunk nodes become children of this root, so the one rotation applies to all
                // of them.
                var rootNode = GltfV1ComponentFactory.GltfV1Node(nodes, "TransformZUpToYUp", TransformZUpToYUp.ToFloatArray(false));
                return GltfV1ComponentFactory.GltfV1Asset(new List<IGltfV1Node> { rootNode }, null);
            }
            finally
            {
                // Runs in finally, so the builder goes back to its factory on success and on an
                // exception alike.
                RhGltfNodeBuilderTypedFactory.Release(builder);
            }
        }
    }
}
