/*
 * Sends model transfer requests through the platform client. NotificationDto is both what a
 * creation returns and what Get lists, and Object stands in for the query and patch types.
 */
using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.Client.Resources;
using ElviDex.SDK.PlatformBackend.DTO;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElviDex.SDK.PlatformBackend
{
  internal class ModelTransferApi : BaseResourceApi<NotificationDto, ModelTransferGetEmbeddableFields, ModelTransferQueryEmbeddableFields, Object, ModelTransferCreateDto, Object>, IModelTransferApi
  {
    public ModelTransferApi(PlatformHttpClient client) : base(client)
    {
    }

    protected override string ResourcePrefix()
    {
      return "model_transfers";
    }

    public Task<CreateResponseDto<EmptyResponseDto>> Accept(string modelId)
    {
      // Accept carries no payload, so an HttpTransmittableEmpty is sent and Object is the body
      // type argument. The model id follows the action segment, as in accept/{modelId}.
      HttpTransmittableEmpty data = new HttpTransmittableEmpty();
      return Client.GenericPlatformCreateRequest<EmptyResponseDto, Object>(MakeResourcePath($"accept/{modelId}"), data);
    }

    public Task<CreateResponseDto<NotificationDto>> Create(string modelId, ModelTransferCreateDto dto)
    {
      // Create uses the model id itself as the sub-path and serializes dto as the JSON body.
      HttpTransmittableJson<ModelTransferCreateDto> data = new HttpTransmittableJson<ModelTransferCreateDto>(dto);
      return Client.GenericPlatformCreateRequest<NotificationDto, ModelTransferCreateDto>(MakeResourcePath(modelId), data);
    }

    public Task<CreateResponseDto<EmptyResponseDto>> Deny(string modelId)
    {
      // Deny mirrors Accept: it sends an empty body to deny/{modelId} and expects an
      // EmptyResponseDto.
      HttpTransmittableEmpty data = new HttpTransmittableEmpty();
      return Client.GenericPlatformCreateRequest<EmptyResponseDto, Object>(MakeResourcePath($"deny/{modelId}"), data);
    }

    public Task<GetResponseDto<List<NotificationDto>>> Get()
    {
      // MakeResourcePath gets null here, where the other methods pass a sub-path. The response is
      // read as a list of NotificationDto.
      return Client.GenericPlatformGetRequest<List<NotificationDto>>(MakeResourcePath(null));
    }
  }
}
