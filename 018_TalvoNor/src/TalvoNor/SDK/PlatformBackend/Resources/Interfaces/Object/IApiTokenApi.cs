using System.Threading.Tasks;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;
using ElviDex.SDK.PlatformBackend.DTO;

namespace ElviDex.SDK.PlatformBackend;

/// <summary>
/// Interface for the API token API.
/// </summary>
public interface IApiTokenApi : 
    IGetAction<ApiTokenDto, ApiTokenGetEmbeddableFields>,
    IQueryAction<ApiTokenDto, ApiTokenQueryEmbeddableFields, ApiTokenQuery>,
    ICreateAction<ApiTokenDto, ApiTokenCreateDto>
{
    /// <summary>
    /// Create an API token.
    /// </summary>
    /// <param name="param">The parameters for creating the API token.</param>
    /// <returns>The created API token with the secret.</returns>
    public new Task<CreateResponseDto<ApiTokenWithSecretDto>> Create(ApiTokenCreateDto param);

    /// <summary>
    /// Update the API token.
    /// </summary>
    /// <param name="key_id">The ID of the API token.</param>
    /// <param name="dto">The parameters for updating the API token.</param>
    /// <returns>The updated API token.</returns>
    public Task<PatchResponseDto<ApiTokenDto>> Patch(string key_id, ApiTokenPatchDto dto);

    /// <summary>
    /// Delete the API token.
    /// </summary>
    /// <param name="key_id">The ID of the API token.</param>
    /// <returns>An empty confirmation.</returns>
    public Task<DeleteResponseDto> Delete(string key_id);
}
