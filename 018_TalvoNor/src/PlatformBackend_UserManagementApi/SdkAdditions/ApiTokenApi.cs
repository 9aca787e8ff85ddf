/*
 * Binds the shared resource calls to the "apitokens" path, and makes Create read its response as
 * ApiTokenWithSecretDto instead of ApiTokenDto.
 */
using System.Threading.Tasks;
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDex.SDK.Client;

namespace ElviDex.SDK.PlatformBackend
{
    internal class ApiTokenApi : BaseResourceApi<ApiTokenDto, ApiTokenGetEmbeddableFields, ApiTokenQueryEmbeddableFields, ApiTokenQuery, ApiTokenCreateDto, ApiTokenPatchDto>, IApiTokenApi
    {
        public ApiTokenApi(PlatformHttpClient client) : base(client)
        {
        }

        protected override string ResourcePrefix()
        {
            return "apitokens";
        }

        /// <summary>
        /// The where clause on the base generic Create requires ApiTokenWithSecretDto to derive
        /// from ApiTokenDto; this method is reached only through an ApiTokenApi or IApiTokenApi
        /// reference, while a base-typed reference reaches the base Create.
        /// </summary>
        public Task<CreateResponseDto<ApiTokenWithSecretDto>> Create(ApiTokenCreateDto param)
        {
            return base.Create<ApiTokenWithSecretDto, ApiTokenCreateDto>(param);
        }
    }
}
