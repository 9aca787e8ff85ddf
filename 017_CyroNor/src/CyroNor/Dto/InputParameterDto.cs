using ElviDex.Public.SdDtf.Util;
using ElviDex.SDK.GeometryBackend.DTO;

namespace CyroNor.Dto;

public class InputParameterDto
{
  /// <summary>
  /// A wrapper for accessing SDTF data.
  /// </summary>
  public IChunkWrapper? ChunkWrapper { get; set; }
  
  /// <summary>
  /// Input parameter as it was provided by the geometry backend.
  /// Holds data to do conversions between internal and external(value types to SDTF types).
  /// </summary>
  public GeometryBackendParameterDto? ParameterDefinition { get; set; }
  
  /// <summary>
  /// If true the parameter value must be handled in SDTF format.
  /// </summary>
  public bool IsSdtfType { get; set; }
  
  /// <summary>
  /// Value of the input parameter.
  /// </summary>
  public string? Value { get; set; }
}
