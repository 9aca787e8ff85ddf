using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.DTO;

namespace ElviDex.SDK.PlatformBackend
{
    /// <summary>
    /// Tokens allow you to access ElviDex resources on this backend using the same URLs as a user in
    /// the browser would. You can control the type of access and the period you want to allow access for.
    ///
    /// If you have the ID of the model in ElviDex (this is *not* a slug as they are most probably the same on most
    /// backends!), you can construct url in the following form to access it (this does not require a token)
    /// https://{backend-domain}/?modelViewUrl={model-id}
    ///
    /// If this model is private to your user, call the following endpoint of this backend to create a token :
    /// POST /api/tokens
    /// with the modelId inside the body to create a token for.
    /// The result will be the token in the "token" property of the response. Then you can create an URL
    /// similar to the previous one using the token
    /// https://{backend-domain}/?modelViewUrl={model-id}?t={token}
    /// </summary>
    internal class TokenApi
        : BaseResourceApi<
                ModelTokenDto,
                TokenGetEmbeddableFields,
                TokenQueryEmbeddableFields,
                object,
                ModelTokenCreateDto,
                object
            >,
            ITokenApi
    {
        public TokenApi(PlatformHttpClient client)
            : base(client) { }

        protected override string ResourcePrefix()
        {
            return "tokens";
        }

        public Task<CreateResponseDto<ModelTokenDto>> Create(
            string modelId,
            IEnumerable<ModelTokenScopeEnum> scopes,
            int? lifetime = null
        )
        {
            HttpTransmittableJson<ModelTokenCreateDto> body =
                new(
                    new ModelTokenCreateDto
                    {
                        Id = modelId,
                        Scope = scopes.ToList(),
                        Lifetime = lifetime,
                    }
                );
            return Client.GenericPlatformCreateRequest<ModelTokenDto, ModelTokenCreateDto>(
                MakeResourcePath(),
                body
            );
        }

        public Task<CreateResponseDto<ModelTokenDto>> Create(
            IEnumerable<string> modelIds,
            IEnumerable<ModelTokenScopeEnum> scopes,
            int? lifetime = null
        )
        {
            HttpTransmittableJson<ModelTokenCreateDto> body =
                new(
                    new ModelTokenCreateDto
                    {
                        Ids = modelIds,
                        Scope = scopes.ToList(),
                        Lifetime = lifetime,
                    }
                );
            return Client.GenericPlatformCreateRequest<ModelTokenDto, ModelTokenCreateDto>(
                MakeResourcePath(),
                body
            );
        }
    }
}
