namespace ElviDex.Public.Gltf
{
    public interface IGltfBuilderOptions
    {
        /// <summary>
        /// Write glTF 1.0 (KHR_binary_glTF) instead of glTF 2.0 (GLB).
        /// </summary>
        bool UseGlTFv1 { get; }

        /// <summary>
        /// Join the meshes of one node and material before they are written.
        /// </summary>
        bool MergeMeshes { get; }
    }
}
