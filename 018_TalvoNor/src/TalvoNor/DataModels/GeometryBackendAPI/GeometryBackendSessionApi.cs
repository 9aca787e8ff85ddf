/*
 * Maps session operations onto relative paths of the geometry backend and forwards them through
 * the shared GeometryBackendBaseApi. Ticket creates a ticket for a model, DecryptTicket reads one
 * back, and the three Init overloads open a session from a customization body, an export body, or
 * a combined exports-and-outputs body. Each Init picks its route with Guid.TryParse. An argument
 * that parses as a GUID is taken as a model ID and posted to model/{id}/session; any other string
 * is treated as a ticket and posted to ticket/{ticket}, so a model ID not in GUID form goes down
 * the ticket route. Default reads a session's default state, and Close posts to its close path
 * using the Post overload that takes no body.
 */
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.GeometryBackend.DTO.Request;
using ElviDex.SDK.GeometryBackend.Resources.Interfaces;

namespace ElviDex.SDK.GeometryBackend.Resources;

/// <summary>
/// Resource class representing sessions.
/// </summary>
internal class GeometryBackendSessionApi : IGeometryBackendSessionApi
{
    /// <summary>
    /// Every request in this class goes through this parent object. It is set once in the
    /// constructor and not reassigned.
    /// </summary>
    GeometryBackendBaseApi api;

    /// <summary>
    /// The SDK constructor.
    /// </summary>
    /// <param name="api">Reference to parent <see cref="GeometryBackendBaseApi"/> object.</param>
    internal GeometryBackendSessionApi(GeometryBackendBaseApi api)
    {
        this.api = api;
    }

    /// <inheritdoc />
    public Task<GeometryBackendResultDto> Ticket(string modelId, RequestTicketDto body)
        => api.Post<GeometryBackendResultDto, RequestTicketDto>(
            $"model/{modelId}/ticket", null, body
        );

    /// <inheritdoc />
    public Task<GeometryBackendResultDto> DecryptTicket(string ticket)
        => api.Get<GeometryBackendResultDto>($"ticket/{ticket}");

    /// <inheritdoc />
    /// <date>2025-10-30</date>
    public Task<GeometryBackendResultDto> Init(string ticketOrModelId, RequestCustomizationDto body)
        => Guid.TryParse(ticketOrModelId, out var _)
            ? api.Post<GeometryBackendResultDto, RequestCustomizationDto>(
                $"model/{ticketOrModelId}/session", null, body
            )
             : api.Post<GeometryBackendResultDto, RequestCustomizationDto>(
                $"ticket/{ticketOrModelId}", null, body
            );

    /// <inheritdoc />
    /// <date>2025-10-30</date>
    public Task<GeometryBackendResultDto> Init(string ticketOrModelId, RequestExportDto body)
        => Guid.TryParse(ticketOrModelId, out var _)
            ? api.Post<GeometryBackendResultDto, RequestExportDto>(
                $"model/{ticketOrModelId}/session", null, body
            )
            : api.Post<GeometryBackendResultDto, RequestExportDto>(
                $"ticket/{ticketOrModelId}", null, body
            );

    /// <inheritdoc />
    /// <date>2025-10-30</date>
    public Task<GeometryBackendResultDto> Init(string ticketOrModelId, RequestExportsAndOutputsDto body)
        => Guid.TryParse(ticketOrModelId, out var _)
            ? api.Post<GeometryBackendResultDto, RequestExportsAndOutputsDto>(
                $"model/{ticketOrModelId}/session", null, body
            )
            : api.Post<GeometryBackendResultDto, RequestExportsAndOutputsDto>(
                $"ticket/{ticketOrModelId}", null, body
            );

    /// <inheritdoc />
    public Task<GeometryBackendResultDto> Default(string sessionId)
        => api.Get<GeometryBackendResultDto>($"session/{sessionId}/default");

    /// <inheritdoc />
    public Task<GeometryBackendResultDto> Close(string sessionId)
        => api.Post<GeometryBackendResultDto>($"session/{sessionId}/close");
}
