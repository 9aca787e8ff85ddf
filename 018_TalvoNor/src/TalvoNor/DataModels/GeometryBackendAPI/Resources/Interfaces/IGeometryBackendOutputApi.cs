using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.GeometryBackend.DTO.Request;

namespace ElviDex.SDK.GeometryBackend.Resources.Interfaces;

/// <summary>
/// Resource interface representing outputs.
///
/// Use this resource to initiate computation, i.e. get the ready for use exported assets, especially those which take a long time to produce and which do
/// not need a session at first.Session-less computation can be started with customisations which are to be applied on top of cached default ones defined with
/// the POST:/session path. If a "session_id" is provided, the customisations from that session are loaded and overridden with any supplied customisations.
///
/// The results of computation cause Geometry Backend to exec long running GB task. From the response get the exports key, API user subscribes for finalized
/// exports keys. Once available, exports can be downloaded from the Geometry Backend Core through the model/session resource.
/// </summary>
public interface IGeometryBackendOutputApi
{
    /// <summary>
    /// Perform parameters customization and trigger GB task with output computation.
    /// Subscribe for exports to get finalized exports after successful execution of the task.
    /// </summary>
    /// <param name="sessionId">id of a session to customize</param>
    /// <param name="data">The <see cref="RequestCustomizationDto"/>.</param>
    /// <returns>The <see cref="GeometryBackendResultDto"/> that represents the outcome.</returns>
    Task<GeometryBackendResultDto> Customize(string sessionId, RequestCustomizationDto data);

    /// <summary>
    /// Perform customization of the provided parameters.
    /// </summary>
    /// <param name="parametersToCustomize">Collection of parameter customization</param>
    /// <returns>The <see cref="GeometryBackendResultDto"/> that represents the outcome.</returns>
    Task<GeometryBackendResultDto> Customize(string sessionId, params Tuple<GeometryBackendParameterDto, string>[] parametersToCustomize);

    /// <summary>
    /// Return the fully computed outputs. The response is the same as in the 'exports' response section.
    /// Use the URL of any export file item (type: image. video, geometry) to download the file.
    /// </summary>
    /// <param name="sessionId">id of a session to perform the cache read.</param>
    /// <param name="data">The <see cref="RequestCacheDto"/>.</param>
    /// <returns>The <see cref="GeometryBackendResultDto"/> that represents the outcome.</returns>
    Task<GeometryBackendResultDto> GetCache(string sessionId, RequestCacheDto data);

    /// <summary>
    /// Return the fully computed outputs from the specified session with the specified customization.
    /// </summary>
    /// <date>2025-10-02</date>
    /// <param name="sessionId">id of a session to perform the cache read.</param>
    /// <param name="data">The <see cref="RequestCustomizationDto"/>.</param>
    /// <returns>The <see cref="GeometryBackendResultDto"/> that represents the outcome.</returns>
    Task<GeometryBackendResultDto> GetCache(string sessionId, RequestCustomizationDto data);

    /// <summary>
    /// Update the display name, order and visibility of an output
    /// </summary>
    /// <param name="modelId">The model ID.</param>
    /// <param name="dto">The <see cref="RequestOutputDefinitionDto"/> object.</param>
    /// <returns>The <see cref="GeometryBackendResultDto"/> that represents the outcome.</returns>
    Task<GeometryBackendResultDto> UpdateDefinitions(string modelId, RequestOutputDefinitionDto dto);

    /// <summary>
    /// Update the display name, order and visibility of outputs by specifying which properties
    /// of which outputs should be updated. This will not change the underlying Grasshopper.
    /// The GB config file might be updated, but only regarding the properties of the outputs
    /// as specified. Outputs already set to hidden cannot be assigned a different order value.
    /// </summary>
    /// <param name="modelId">The model ID.</param>
    /// <param name="changedOutputs">The output defintions to be updated.</param>
    /// <returns>The <see cref="GeometryBackendResultDto"/> that represents the outcome.</returns>
    Task<GeometryBackendResultDto> UpdateDefinitions(string modelId, params GeometryBackendOutputDefinitionDto[] changedOutputs);
}
