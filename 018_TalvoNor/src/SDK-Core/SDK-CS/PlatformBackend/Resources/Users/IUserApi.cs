/*
 * User API that combines the generic get, patch, query, delete and undelete contracts and adds
 * user-specific calls for refresh tokens and token requests. Its own Get overloads put an
 * includeToken flag, defaulting to true, ahead of the embed fields. The two enums list the embed
 * options for a single get and for queries.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;
using ElviDex.SDK.PlatformBackend.DTO;

namespace ElviDex.SDK.PlatformBackend
{
    public interface IUserApi : IGetAction<UserMinimalDto, UserGetEmbeddableFields>,
        IPatchAction<UserMinimalDto, UserPatchDto>,
        IQueryAction<UserMinimalDto, UserQueryEmbeddableFields, UserQuery>,
        IDeleteAction,
        IUndeleteAction<UserAdminDto>
    {
        Task<GetResponseDto<Tresponse>> Get<Tresponse>(string userId, bool includeToken = true, params UserGetEmbeddableFields[] fields) where Tresponse : UserMinimalDto;
        Task<GetResponseDto<UserMinimalDto>> Get(string userId, bool includeToken = true, params UserGetEmbeddableFields[] fields);
        /// <summary>
        /// Through an IUserApi reference this Patch hides the inherited one with the same
        /// parameters, so the response carries a UserDto.
        /// </summary>
        Task<PatchResponseDto<UserDto>> Patch(string userId, UserPatchDto data);
        Task<GetResponseDto<List<UserRefreshTokenDto>>> GetUserRefreshTokens(string userId);
        Task<DeleteResponseDto> DeleteRefreshToken(string userId, string refreshTokenId);
        Task<CreateResponseDto<List<UserTokenResponseDto>>> Token(string userId, UserTokenRequestDto data);
    }

    /// <summary>
    /// Adds Used_Credits, Customizations and Models beyond the query list.
    /// </summary>
    public enum UserGetEmbeddableFields
    {
        Global_Accessdomains,
        Backend_System,
        Used_Credits,
        Organization,
        Chargebee_Customer,
        Chargebee_Subscription,
        Chargebee_Plan,
        Chargebee_Addons,        
        Customizations,
        Models,
    }

    public enum UserQueryEmbeddableFields
    {
        Global_Accessdomains,
        Backend_System,
        Organization,
        Chargebee_Customer,
        Chargebee_Subscription,
        Chargebee_Plan,
        Chargebee_Addons,
    }
}
