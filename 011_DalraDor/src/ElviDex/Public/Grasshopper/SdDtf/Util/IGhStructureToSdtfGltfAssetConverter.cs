using System.Collections.Generic;
using ElviDex.Public.Gltf;

namespace ElviDex.Public.Grasshopper.SdDtf.Util
{
    /// <summary>
    /// Converts the Grasshopper data trees of sdTF chunks into a glTF asset: a node per chunk, named after it, holding
    /// the chunk's geometry.
    /// </summary>
    public interface IGhStructureToSdtfGltfAssetConverter
    {
        IGltfV1Asset CreateAssetFromChunkInputs(IEnumerable<IGhSdDtfChunkData> chunkInputs);
    }
}
