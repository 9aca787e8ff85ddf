/*
 * Builds user-resource paths with MakeResourcePath and forwards each call to PlatformHttpClient,
 * which adds the bearer token, retries once after refreshing it on a token-expired error, and
 * parses the typed response DTO. Several members hide the base Get and Patch with new so that they
 * return user-specific DTO types.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;
using ElviDex.SDK.PlatformBackend.DTO;

namespace ElviDex.SDK.PlatformBackend;

internal class UserApi : BaseResourceApi<UserMinimalDto, UserGetEmbeddableFields, UserQueryEmbeddableFields, UserQuery, object, UserPatchDto>, IUserApi,
    IGetAction<UserMinimalDto, UserGetEmbeddableFields>, IPatchAction<UserMinimalDto, UserPatchDto>, IQueryAction<UserMinimalDto, UserQueryEmbeddableFields, UserQuery>,
    IDeleteAction, IUndeleteAction<UserAdminDto>
{
    public UserApi(PlatformHttpClient client) : base(client)
    {
    }

    protected override string ResourcePrefix()
    {
        return "users";
    }

    #region IPatchAction

    /// <summary>
    /// Hides the base Patch so the result is parsed as the fuller UserDto rather than
    /// UserMinimalDto.
    /// </summary>
    public new Task<PatchResponseDto<UserDto>> Patch(string userId, UserPatchDto data)
    {
        return Patch<UserDto, UserPatchDto>(userId, data);
    }

    #endregion

    #region IGetAction

    public new Task<GetResponseDto<Tresponse>> Get<Tresponse>(string userId, bool includeToken = true, params UserGetEmbeddableFields[] fields) where Tresponse : UserMinimalDto
    {
        // Each enum field is lowercased and comma-joined, so fields {A, B} give "embed=a,b", and
        // the path becomes "42?embed=a,b" for user "42".
        string queryString = Client.GetQueryStringForEmbeddableProperties(fields);
        queryString = string.IsNullOrEmpty(queryString) ? "" : "?" + queryString;
        return Client.GenericPlatformGetRequest<Tresponse>(MakeResourcePath(userId + queryString), includeToken);
    }

    /// <summary>
    /// Fixes the response type to UserMinimalDto for callers that need no richer user DTO.
    /// </summary>
    public new Task<GetResponseDto<UserMinimalDto>> Get(string userId, bool includeToken = true, params UserGetEmbeddableFields[] fields)
    {
        return Get<UserMinimalDto>(userId, includeToken, fields);
    }

    #endregion

    #region DeleteAction

    public async Task<GetResponseDto<List<UserRefreshTokenDto>>> GetUserRefreshTokens(string userId)
    {
        // includeToken keeps its default of true, so the request is authenticated and retried once
        // if the token has expired.
        return await Client.GenericPlatformGetRequest<List<UserRefreshTokenDto>>(MakeResourcePath(userId + "/apiclients"));
    }
    
    public async Task<DeleteResponseDto> DeleteRefreshToken(string userId, string refreshTokenId)
    {
        return await Client.GenericPlatformDeleteRequest(MakeResourcePath(userId + "/apiclients/" + refreshTokenId));
    }
    
    #endregion
    
    #region IUndeleteAction

    public virtual async Task<PatchResponseDto<UserAdminDto>> Undelete(string id)
    {
        // Sends a newly constructed UndeletePatchDto as a PATCH to the user's own path, serialized
        // with KeepNullSettings instead of the default settings.
        return await Client.GenericPlatformPatchRequest<UserAdminDto, UndeletePatchDto>(MakeResourcePath(id),
            new HttpTransmittableJson<UndeletePatchDto>(new UndeletePatchDto(), HttpTransmittableJson<UndeletePatchDto>.KeepNullSettings));
    }

    #endregion
    
    public async Task<CreateResponseDto<List<UserTokenResponseDto>>> Token(string userId, UserTokenRequestDto data)
    {
        // POSTs to "{userId}/token" and parses the response body as a list of token responses.
        return await Client.GenericPlatformCreateRequest<List<UserTokenResponseDto>, UserTokenRequestDto>(MakeResourcePath(userId + "/token"), new HttpTransmittableJson<UserTokenRequestDto>(data));
    }
}
