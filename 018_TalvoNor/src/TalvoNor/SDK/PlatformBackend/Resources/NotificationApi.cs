/*
 * Builds notification request paths from the "notifications" prefix and sends them through the
 * shared PlatformHttpClient. Of its own methods, only the summary call builds a query string.
 */
using System.Collections.Generic;
using System.Text;
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDex.SDK.PlatformBackend.Client.Resources;
using ElviDex.SDK.Client;
using System.Threading.Tasks;

namespace ElviDex.SDK.PlatformBackend
{
  internal class NotificationApi : BaseResourceApi<NotificationDto, NotificationGetEmbeddableFields,
    NotificationQueryEmbeddableFields, NotificationQuery, NotificationCreateDto, NotificationPatchDto>, INotificationApi
  {
    public NotificationApi(PlatformHttpClient client) : base(client)
    {
    }

    protected override string ResourcePrefix()
    {
      return "notifications";
    }

    public Task<PostResponseDto> MarkAllAsRead()
    {
      // MarkAllAsRead passes only a path to the post request, so this method builds no request
      // body.
      return Client.GenericPlatformPostRequest(MakeResourcePath("read_all"));
    }

    public Task<GetResponseDto<NotificationSummaryDto>> Summary(params NotificationsSummaryEmbeddableFields[] embed)
    {
      StringBuilder url = new StringBuilder(MakeResourcePath("summary"));

      // Because embed is a params array, Summary() passes an empty array, and the URL stays the
      // bare summary path. Summary(a, b) instead appends '?' and the query string that the client
      // builds from both fields.
      if (embed.Length > 0)
      {
        var q = Client.GetQueryStringForEmbeddableProperties<NotificationsSummaryEmbeddableFields>(embed);
        url.Append($"?{q}");
      }

      return Client.GenericPlatformGetRequest<NotificationSummaryDto>(url.ToString());
    }

    public Task<CreateResponseDto<List<NotificationDto>>> Create(NotificationCreateMultipleDto data)
    {
      // The batch create sends the whole NotificationCreateMultipleDto as one JSON body to the
      // "batch" sub-path and expects a list of created NotificationDto objects back.
      return Client.GenericPlatformCreateRequest<List<NotificationDto>, NotificationCreateMultipleDto>(MakeResourcePath("batch"), new HttpTransmittableJson<NotificationCreateMultipleDto>(data));
    }
  }
}
