/*
 * Creates model tokens for one model id, for several ids, or from a ready ModelTokenCreateDto;
 * lifetime is optional and defaults to null.
 */
using ElviDex.SDK.PlatformBackend.DTO;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElviDex.SDK.PlatformBackend
{
    public interface ITokenApi
    {
        Task<CreateResponseDto<ModelTokenDto>> Create(string modelId, IEnumerable<ModelTokenScopeEnum> scopes, int? lifetime = null);
        Task<CreateResponseDto<ModelTokenDto>> Create(IEnumerable<string> modelIds, IEnumerable<ModelTokenScopeEnum> scopes, int? lifetime = null);
        Task<CreateResponseDto<ModelTokenDto>> Create(ModelTokenCreateDto dto);
    }
}
