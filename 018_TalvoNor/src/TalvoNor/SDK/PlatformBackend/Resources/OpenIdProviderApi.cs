/*
 * Binds the OpenID provider DTO, embeddable field, query, create and patch types to
 * BaseResourceApi and adds no methods of its own. ResourcePrefix only supplies the
 * "openid_providers" segment.
 */
using ElviDex.SDK.PlatformBackend.Client.Resources;
using ElviDex.SDK.PlatformBackend.DTO.Request;
using ElviDex.SDK.PlatformBackend.DTO.Response;

namespace ElviDex.SDK.PlatformBackend
{
  internal class OpenIdProviderApi : BaseResourceApi<OpenIdProviderDto, OpenIdProviderGetEmbeddableFields, OpenIdProviderQueryEmbeddableFields, OpenIdProviderQuery, OpenIdProviderCreateDto, OpenIdProviderPatchDto>, IOpenIdProviderApi
  {
    public OpenIdProviderApi(PlatformHttpClient client) : base(client)
    {
    }

    protected override string ResourcePrefix()
    {
      return "openid_providers";
    }
  }
}
