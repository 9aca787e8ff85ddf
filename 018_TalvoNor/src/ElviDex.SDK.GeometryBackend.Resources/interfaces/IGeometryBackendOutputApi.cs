using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.GeometryBackend.DTO.Request;
using System;
using System.Threading.Tasks;

namespace ElviDex.SDK.GeometryBackend.Resources.Interfaces;

/// <summary>
/// SDK equivalent for the REST API resource /geometry-backend/&lt;sessionId&gt;/output
/// </summary>
public interface IGeometryBackendOutputApi
{
  /// <summary>
  /// Customize a session with given parameters and export definitions and create corresponding model state
  /// </summary>
  public Task<GeometryBackendResultDto> Customize(string sessionId, RequestCustomizationDto data);

  /// <summary>
  /// Customize a session with given parameters and export definitions and create corresponding model state
  /// </summary>
  public Task<GeometryBackendResultDto> Customize(string sessionId, params Tuple<GeometryBackendParameterDto, string>[] parameters_to_customize);

  /// <summary>
  /// Get cached customization information
  /// Created as a result of a session customization that created a new model state and then this model state was initialized as a session
  /// </summary>
  public Task<GeometryBackendResultDto> GetCache(string sessionId, RequestCacheDto data);

  /// <summary>
  /// Get cached customization information for given session parameter values
  /// </summary>
  public Task<GeometryBackendResultDto> GetCache(string sessionId, RequestCustomizationDto data);

  /// <summary>
  /// Sets the exports on the modelstate. 
  /// This does not create a new modelstate, but may lead to otherwise unnecessary exports being calculated.
  /// </summary>
  /// <param name="dto">DTO containing the names of outputs and exports that are to be activated</param>
  public Task<GeometryBackendResultDto> UpdateDefinitions(string modelId, RequestOutputDefinitionDto dto);

  /// <summary>
  /// Sets the exports on the modelstate. 
  /// This does not create a new modelstate, but may lead to otherwise unnecessary exports being calculated.
  /// </summary>
  public Task<GeometryBackendResultDto> UpdateDefinitions(string modelId, params GeometryBackendOutputDefinitionDto[] changedOutputs);


}
