/*
 * Scopes an API token can hold, each paired through EnumMember with a hyphenated text name, such
 * as ModelsRead with "models-read". Most resources come in read, write and full variants, while
 * some have only a full scope or a single plain one. JSON conversion goes through the attached
 * converter class.
 */
using System.Runtime.Serialization;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Converters;

namespace ElviDex.SDK.PlatformBackend.DTO
{
    [JsonConverter(typeof(ApiTokenScopesEnumConverter))]
    public enum ApiTokenScopesEnum
    {
        /// <summary>
        /// No text name is given; as value 0 it is what default(ApiTokenScopesEnum) yields.
        /// </summary>
        Unknown = 0,
        [EnumMember(Value = "models-read")]
        ModelsRead = 1,
        [EnumMember(Value = "models-write")]
        ModelsWrite = 2,
        [EnumMember(Value = "models-full")]
        ModelsFull = 3,

        /// <summary>
        /// Bookmarks have only a full scope, with no separate read or write member.
        /// </summary>
        [EnumMember(Value = "bookmarks-full")]
        BookmarksFull = 4,

        [EnumMember(Value = "images-read")]
        ImagesRead = 5,
        [EnumMember(Value = "images-write")]
        ImagesWrite = 6,
        [EnumMember(Value = "images-full")]
        ImagesFull = 7,

        /// <summary>
        /// A single scope named just "tokens", with no read, write or full suffix.
        /// </summary>
        [EnumMember(Value = "tokens")]
        Tokens = 8,
        [EnumMember(Value = "tags-read")]
        TagsRead = 9,
        [EnumMember(Value = "tags-write")]
        TagsWrite = 10,

        [EnumMember(Value = "users-read")]
        UsersRead = 11,
        [EnumMember(Value = "users-write")]
        UsersWrite = 12,
        [EnumMember(Value = "users-full")]
        UsersFull = 13,
        /// <summary>
        /// The two model-session scopes exist only as read scopes, one for the user and one for the
        /// organization.
        /// </summary>
        [EnumMember(Value = "user-model-sessions-read")]
        UserModelSessionsRead = 14,
        [EnumMember(Value = "organization-model-sessions-read")]
        OrganizationModelSessionsRead = 15,

        [EnumMember(Value = "model-sharing-read")]
        ModelSharingRead = 16,
        [EnumMember(Value = "model-sharing-write")]
        ModelSharingWrite = 17,
        [EnumMember(Value = "model-sharing-full")]
        ModelSharingFull = 18,

        [EnumMember(Value = "saved-states-read")]
        SavedStatesRead = 19,
        [EnumMember(Value = "saved-states-write")]
        SavedStatesWrite = 20,
        [EnumMember(Value = "saved-states-full")]
        SavedStatesFull = 21,

        [EnumMember(Value = "saved-state-sharing-read")]
        SavedStateSharingRead = 22,
        [EnumMember(Value = "saved-state-sharing-write")]
        SavedStateSharingWrite = 23,
        [EnumMember(Value = "saved-state-sharing-full")]
        SavedStateSharingFull = 24,

        /// <summary>
        /// From here to PoliciesFull most areas offer only a full scope; only domains also has a
        /// read scope.
        /// </summary>
        [EnumMember(Value = "actions-full")]
        ActionsFull = 25,
        [EnumMember(Value = "apiclients-full")]
        ApiClientsFull = 26,
        [EnumMember(Value = "backendsystems-full")]
        BackendSystemsFull = 27,
        [EnumMember(Value = "domains-read")]
        DomainsRead = 28,
        [EnumMember(Value = "domains-full")]
        DomainsFull = 29,
        [EnumMember(Value = "httplogs-full")]
        HttpLogsFull = 30,
        [EnumMember(Value = "policies-full")]
        PoliciesFull = 31,

        [EnumMember(Value = "organizations-read")]
        OrganizationsRead = 32,
        [EnumMember(Value = "organizations-write")]
        OrganizationsWrite = 33,
        [EnumMember(Value = "organizations-full")]
        OrganizationsFull = 34,

        [EnumMember(Value = "notifications-read")]
        NotificationsRead = 35,
        [EnumMember(Value = "notifications-write")]
        NotificationsWrite = 36,
        [EnumMember(Value = "notifications-full")]
        NotificationsFull = 37,

        [EnumMember(Value = "documents-read")]
        DocumentsRead = 38,
        [EnumMember(Value = "documents-write")]
        DocumentsWrite = 39,
        [EnumMember(Value = "documents-full")]
        DocumentsFull = 40,

        /// <summary>
        /// OpenID provider access has only a full scope.
        /// </summary>
        [EnumMember(Value = "openid-provider-full")]
        OpenidProviderFull = 41,

        /// <summary>
        /// The wildcard text "*" maps to All, the last and highest value, 42.
        /// </summary>
        [EnumMember(Value = "*")]
        All = 42
    }
}
