using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;
using ElviDex.SDK.PlatformBackend.DTO;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElviDex.SDK.PlatformBackend;

/// <summary>
/// Notification API.
/// </summary>
public interface INotificationApi : 
  IGetAction<NotificationDto, NotificationGetEmbeddableFields>,
  IQueryAction<NotificationDto, NotificationQueryEmbeddableFields, NotificationQuery>,
  ICreateAction<NotificationDto, NotificationCreateDto>,
  IPatchAction<NotificationDto, NotificationPatchDto>,
  IDeleteAction
{
  /// <summary>
  /// Get summary of the users notifications
  /// </summary>
  /// <param name="embed">The fields to embed in the response.</param>
  /// <returns>Notifications summary</returns>
  public Task<GetResponseDto<NotificationSummaryDto>> Summary(params NotificationsSummaryEmbeddableFields[] embed);

  /// <summary>
  /// Mark all notifications as read
  /// </summary>
  public Task<PostResponseDto> MarkAllAsRead();

  /// <summary>
  /// Create a notification for multiple users.
  /// </summary>
  public Task<CreateResponseDto<List<NotificationDto>>> Create(NotificationCreateMultipleDto param);
}
