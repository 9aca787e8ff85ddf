using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.GeometryBackend.DTO.Request;

namespace ElviDex.SDK.GeometryBackend.Resources.Interfaces;

/// <summary>
/// Resource interface representing sessions.
/// </summary>
public interface IGeometryBackendSessionApi
{
    /// <summary>
    /// Create a new ticket.
    /// </summary>
    /// <param name="modelId">id of a model to create a session ticket for. The resource must exist.</param>
    /// <param name="body">The <see cref="RequestTicketDto"/>.</param>
    /// <returns>The <see cref="GeometryBackendResultDto"/> that represents the outcome.</returns>
    Task<GeometryBackendResultDto> Ticket(string modelId, RequestTicketDto body);

    /// <summary>
    /// Decrypt a ticket.
    /// </summary>
    /// <param name="ticket">string with a ticket</param>
    /// <returns>The <see cref="GeometryBackendResultDto"/> that represents the outcome.</returns>
    Task<GeometryBackendResultDto> DecryptTicket(string ticket);

    /// <summary>
    /// Create a new stateful session.
    /// </summary>
    /// <date>2025-10-30</date>
    /// <param name="ticketOrModelId">A session ticket or model ID. If it is a model ID, then the new session is tied to that one model.</param>
    /// <param name="body">The <see cref="RequestCustomizationDto"/>.</param>
    /// <returns>The <see cref="GeometryBackendResultDto"/> that represents the outcome.</returns>
    Task<GeometryBackendResultDto> Init(string ticketOrModelId, RequestCustomizationDto body);

    /// <summary>
    /// Create a new stateful session.
    /// </summary>
    /// <date>2025-10-30</date>
    /// <param name="ticketOrModelId">A session ticket or model ID. If it is a model ID, then the new session is tied to that one model.</param>
    /// <param name="body">The <see cref="RequestExportDto"/>.</param>
    /// <returns>The <see cref="GeometryBackendResultDto"/> that represents the outcome.</returns>
    Task<GeometryBackendResultDto> Init(string ticketOrModelId, RequestExportDto body);

    /// <summary>
    /// Create a new stateful session.
    /// </summary>
    /// <date>2025-10-30</date>
    /// <param name="ticketOrModelId">A session ticket or model ID. If it is a model ID, then the new session is tied to that one model.</param>
    /// <param name="body">The <see cref="RequestExportsAndOutputsDto"/>.</param>
    /// <returns>The <see cref="GeometryBackendResultDto"/> that represents the outcome.</returns>
    Task<GeometryBackendResultDto> Init(string ticketOrModelId, RequestExportsAndOutputsDto body);

    /// <summary>
    /// Get the default session state for a given session ID.
    /// </summary>
    /// <param name="sessionId">id of the session</param>
    /// <returns>The <see cref="GeometryBackendResultDto"/> that represents the outcome.</returns>
    Task<GeometryBackendResultDto> Default(string sessionId);

    /// <summary>
    /// Close the session.
    /// </summary>
    /// <param name="sessionId">id of a session</param>
    /// <returns>The <see cref="GeometryBackendResultDto"/> that represents the outcome.</returns>
    Task<GeometryBackendResultDto> Close(string sessionId);
}
