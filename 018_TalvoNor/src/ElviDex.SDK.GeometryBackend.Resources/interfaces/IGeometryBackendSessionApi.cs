using System.Threading.Tasks;
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.GeometryBackend.DTO.Request;

namespace ElviDex.SDK.GeometryBackend.Resources.Interfaces;

/// <summary>
/// SDK equivalent for the REST API resource /geometry-backend/&lt;sessionId&gt;/session
/// </summary>
public interface IGeometryBackendSessionApi
{
  /// <summary>
  /// Create a session-ticket.
  /// Session-Tickets are encoded and encrypted versions of a session and its attached model state
  /// The ticket is passed to resource `/session/init` to recreate a session.
  /// Allows the session's attached model state to be cached on the archive from where it will be served instead
  /// of being repeatedly recalculated, hence highly improving the performance of your application
  /// </summary>
  public Task<GeometryBackendResultDto> Ticket(string modelId, RequestTicketDto body);

  /// <summary>
  /// Decrypt a stateless ticket
  /// </summary>
  public Task<GeometryBackendResultDto> DecryptTicket(string ticket);

  /// <summary>
  /// Initialize a session for a given sessionId, modelId or ticket
  /// </summary>
  public Task<GeometryBackendResultDto> Init(string ticketOrModelId, RequestCustomizationDto body);

  /// <summary>
  /// Initialize a session with a specific set of exports
  /// </summary>
  public Task<GeometryBackendResultDto> Init(string ticketOrModelId, RequestExportDto body);

  /// <summary>
  /// Initialize a session with specific sets of exports and outputs
  /// </summary>
  public Task<GeometryBackendResultDto> Init(string ticketOrModelId, RequestExportsAndOutputsDto body);

  /// <summary>
  /// Initialize a session with the most up to date model state and exports/outputs
  /// </summary>
  public Task<GeometryBackendResultDto> Default(string sessionId);

  /// <summary>
  /// Close a session
  /// </summary>
  public Task<GeometryBackendResultDto> Close(string sessionId);
}
