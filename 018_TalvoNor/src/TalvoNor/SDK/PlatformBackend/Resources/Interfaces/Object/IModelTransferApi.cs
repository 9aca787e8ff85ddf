using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;
using ElviDex.SDK.PlatformBackend.DTO;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElviDex.SDK.PlatformBackend;

/// <summary>
/// The API for /model-transfer
/// </summary>
public interface IModelTransferApi :
  IGetAction<NotificationDto, ModelTransferGetEmbeddableFields>,
  IDeleteAction
{
  /// <summary>
  /// Get pending model transfer requests.
  /// </summary>
  public Task<GetResponseDto<List<NotificationDto>>> Get();

  /// <summary>
  /// Request the transfer of a model owned by another user to the user of this endpoint.
  /// </summary>
  /// <param name="modelId">The ID of the model.</param>
  /// <param name="dto">The data for the transfer.</param>
  /// <returns>The notification for the model transfer.</returns>
  public Task<CreateResponseDto<NotificationDto>> Create(string modelId, ModelTransferCreateDto dto);

  /// <summary>
  /// Accept a transfer request.
  /// </summary>
  /// <param name="modelId">Model to accept transfer for.</param>
  /// <returns>empty confirmation</returns>
  public Task<CreateResponseDto<EmptyResponseDto>> Accept(string modelId);

  /// <summary>
  /// Deny a transfer request.
  /// </summary>
  /// <param name="modelId">ID of the model to deny the transfer of.</param>
  /// <returns>empty confirmation</returns>
  public Task<CreateResponseDto<EmptyResponseDto>> Deny(string modelId);
}
