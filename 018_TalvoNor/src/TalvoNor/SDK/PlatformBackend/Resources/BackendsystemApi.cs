/*
 * Serves backend systems through BaseResourceApi, whose type arguments fix the DTO, embeddable
 * field, query, create and patch types. It adds a token request on top of the inherited
 * operations, and ResourcePrefix gives the base class the "backendsystems" segment.
 */
using ElviDex.SDK.PlatformBackend.Client.Resources;
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDex.SDK.PlatformBackend.DTO.Request;
using ElviDex.SDK.PlatformBackend.DTO.Response;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElviDex.SDK.Client;

namespace ElviDex.SDK.PlatformBackend
{
  internal class BackendsystemApi : BaseResourceApi<BackendSystemDto, BackendSystemGetEmbeddableFields, BackendSystemQueryEmbeddableFields, BackendSystemQuery, BackendSystemCreateDto, BackendSystemPatchDto>, IBackendsystemApi
  {

    public BackendsystemApi(PlatformHttpClient client) : base(client)
    {
    }

    public Task<CreateResponseDto<BackendSystemTokenDto>> CreateToken(string backendSystemId, IEnumerable<string> scopes)
    {
      // ToList copies the scopes into a list, so the sequence is enumerated once here. A null
      // scopes argument makes ToList throw ArgumentNullException before any request is built.
      var tokenDto = new BackendSystemTokenRequestDto { Id = backendSystemId, Scopes = scopes.ToList() };
      var data = new HttpTransmittableJson<BackendSystemTokenRequestDto>(tokenDto);
      // The token request goes to the "token" sub-path as a create request, and the created
      // BackendSystemTokenDto comes back wrapped in a CreateResponseDto.
      return Client.GenericPlatformCreateRequest<BackendSystemTokenDto, BackendSystemTokenRequestDto>(MakeResourcePath("token"), data);
    }

    protected override string ResourcePrefix()
    {
      return "backendsystems";
    }
  }
}
