/*
 * Wraps the output endpoints. Session customizations and cache reads go as PUT to
 * session/{sessionId}/output paths, and output definition changes go as PATCH to
 * model/{modelId}/output, all through the shared GeometryBackendBaseApi. The params overloads only
 * build the request DTO and delegate to the DTO-taking overload of the same name.
 */
using ElviDex.SDK.Client;
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.GeometryBackend.DTO.Request;
using ElviDex.SDK.GeometryBackend.Resources.Interfaces;

namespace ElviDex.SDK.GeometryBackend.Resources;

/// <summary>
/// Resource class representing outputs.
/// </summary>
public class GeometryBackendOutputApi : IGeometryBackendOutputApi
{
    private GeometryBackendBaseApi api;

    /// <summary>
    /// The constructor.
    /// </summary>
    /// <param name="api">Reference to parent <see cref="GeometryBackendBaseApi"/> object.</param>
    internal GeometryBackendOutputApi(GeometryBackendBaseApi api)
    {
        this.api = api;
    }

    /// <inheritdoc />
    public Task<GeometryBackendResultDto> Customize(string sessionId, RequestCustomizationDto data)
        => api.Put<GeometryBackendResultDto, RequestCustomizationDto>(
            $"session/{sessionId}/output", null, data
        );

    /// <inheritdoc />
    public Task<GeometryBackendResultDto> Customize(string sessionId, params Tuple<GeometryBackendParameterDto, string>[] parametersToCustomize)
    {
        var data = new RequestCustomizationDto();
        // Each tuple contributes its parameter's Id as the key and its string as the value. An
        // empty array yields an empty customization that is still sent.
        foreach (var x in parametersToCustomize)
            data.Add(x.Item1.Id, x.Item2);

        return Customize(sessionId, data!);
    }

    /// <inheritdoc />
    public Task<GeometryBackendResultDto> GetCache(string sessionId, RequestCacheDto data)
        => api.Put<GeometryBackendResultDto, RequestCacheDto>(
            $"session/{sessionId}/output/cache", null, data
        );

    /// <inheritdoc />
    /// <date>2025-10-02</date>
    public Task<GeometryBackendResultDto> GetCache(string sessionId, RequestCustomizationDto data)
        => api.Put<GeometryBackendResultDto, RequestCustomizationDto>(
            $"session/{sessionId}/output/cache", null, data
        );

    /// <inheritdoc/>
    public Task<GeometryBackendResultDto> UpdateDefinitions(string modelId, RequestOutputDefinitionDto dto)
        => api.Patch<GeometryBackendResultDto, RequestOutputDefinitionDto>(
            $"model/{modelId}/output", null, dto
        );

    /// <inheritdoc/>
    public Task<GeometryBackendResultDto> UpdateDefinitions(string modelId, params GeometryBackendOutputDefinitionDto[] changedOutputs)
    {
        // Only DisplayName, Hidden, Order and Tooltip are copied for each output, keyed by Id. Two
        // outputs with the same Id make ToDictionary throw ArgumentException before any request is
        // made.
        Dictionary<string, RequestOutputDefinitionPartDto> outputChanges = changedOutputs
            .ToDictionary(x => x.Id, x => new RequestOutputDefinitionPartDto
            {
                DisplayName = x.DisplayName,
                Hidden = x.Hidden,
                Order = x.Order,
                Tooltip = x.Tooltip
            });

        RequestOutputDefinitionDto dto = new RequestOutputDefinitionDto();
        // Copies the entries into the request DTO, which the PATCH overload then sends.
        foreach (var change in outputChanges)
            dto.Add(change.Key, change.Value);

        return UpdateDefinitions(modelId, dto);
    }
}
