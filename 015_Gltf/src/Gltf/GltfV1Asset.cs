/*
 * Declares the root of a glTF document: its scenes with a default scene, and the flat collections
 * of nodes, meshes, accessors, buffer views, buffers, materials, textures and images. It also
 * declares two methods that return a binary glTF stream, one for version 1 and one for version 2.
 */
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.Geometry;
using System.Collections.Generic;
using System.IO;

namespace ElviDex.Public.Gltf
{
    public interface IGltfV1Asset : IGltfV1Base
    {
        IGltfV1Scene DefaultScene { get; }
        IEnumerable<IGltfV1Scene> Scenes { get; }
        IEnumerable<IGltfV1Node> Nodes { get; }
        IEnumerable<IGltfV1Mesh> Meshes { get; }
        IEnumerable<IGltfV1Accessor> Accessors { get; }
        IEnumerable<IGltfV1BufferView> BufferViews { get; }
        IEnumerable<IGltfV1Buffer> Buffers { get; }
        IEnumerable<IGltfV1Material> Materials { get; }
        IEnumerable<IGltfV1Texture> Textures { get; }
        IEnumerable<IGltfV1Image> Images { get; }

        Stream CreateBinaryGltfV1();
        Stream CreateBinaryGltfV2();
    }
}
