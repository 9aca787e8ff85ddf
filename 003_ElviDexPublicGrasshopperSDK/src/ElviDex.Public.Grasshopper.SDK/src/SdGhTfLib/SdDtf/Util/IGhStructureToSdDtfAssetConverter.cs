using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using ElviDex.Public.SdDtf;
using System.Collections.Generic;

namespace ElviDex.Public.Grasshopper.SdDtf.Util
{
  /// <summary>
  /// Converts Grasshopper data trees into sdTF assets (a chunk per tree) and sdTF chunks back into trees.
  /// </summary>
  public interface IGhStructureToSdDtfAssetConverter
  {
    /// <summary>
    /// Creates an asset with a chunk for each supported tree.
    /// </summary>
    ISdDtfAsset CreateAsset( IEnumerable<IGhSdDtfChunkData> chunkInputArgs );

    IEnumerable<IGhSdDtfChunkData> ExtractChunkData( ISdDtfAsset content );

    IGhSdDtfChunkData ExtractChunkData( ISdDtfChunk chunk );

    /// <summary>
    /// The chunk data of a parameter's volatile data, named after the parameter (its instance id when no name is given).
    /// </summary>
    IGhSdDtfChunkData CreateChunkData( IGH_Param param, string chunkName = null );

    IGhSdDtfChunkData CreateChunkData( GH_Structure<IGH_Goo> chunkGhStructure, string chunkName, IDictionary<string, object> chunkAttributes );

    GH_Structure<IGH_Goo> CastGhStructureGoo( IGH_Structure structure );
  }
}
