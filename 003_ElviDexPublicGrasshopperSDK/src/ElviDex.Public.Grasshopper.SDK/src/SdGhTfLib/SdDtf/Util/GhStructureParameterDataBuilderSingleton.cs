using Grasshopper.Kernel.Data;
using ElviDex.SDK.GeometryBackend;
using ElviDex.SDK.GeometryBackend.DTO;
using System.Collections.Generic;

namespace ElviDex.Public.Grasshopper.SdDtf.Util
{
  /// <summary>
  /// A <see cref="IParameterDataBuilder"/> for Grasshopper trees given to parameters whose type needs sdTF: the tree becomes
  /// an sdTF asset with one chunk for the parameter, which the SDK uploads before the computation.
  /// </summary>
  public class GhStructureParameterDataBuilderSingleton : ParameterDataBuilderBase
  {
    public GhStructureParameterDataBuilderSingleton( IGeometryBackendUtil geometryBackendUtil, IGhStructureToSdDtfAssetConverter ghStructureToSdDtfAssetConverter )
    {
      GeometryBackendUtil = geometryBackendUtil;
      GhStructureToSdDtfAssetConverter = ghStructureToSdDtfAssetConverter;
    }

    private IGeometryBackendUtil GeometryBackendUtil { get; set; }

    private IGhStructureToSdDtfAssetConverter GhStructureToSdDtfAssetConverter { get; set; }

    /// <summary>
    /// Higher than the SDK's builders of text, numbers and colours.
    /// </summary>
    public override int Priority { get => 20; }

    /// <summary>
    /// The chunk is named by the parameter id and has the parameter's name as its Name attribute.
    /// </summary>
    public override IParameterData Create( string id, object data, IDictionary<string, object> attributes )
    {
      var tree = GhStructureToSdDtfAssetConverter.CastGhStructureGoo( (IGH_Structure)data );
      var asset = GhStructureToSdDtfAssetConverter.CreateAsset( new[] { GhStructureToSdDtfAssetConverter.CreateChunkData( tree, id, attributes ) } );
      return new ParameterData( id, null, null, new ParameterDataAdvanced( asset, new ParameterDataAdvancedAsset( null, new ParameterDataAdvancedAssetChunk( id, null ) ) ) );
    }

    public override bool IsSupported( object data, ParameterTypeEnum parameterType )
    {
      return data is IGH_Structure && GeometryBackendUtil.ParameterTypeRequiresSdtf( parameterType );
    }
  }
}
