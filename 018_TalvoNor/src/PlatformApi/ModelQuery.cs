/*
 * Describes which model and user fields a query can filter on. ModelApi selects members through
 * expressions such as m => m.Title and then chains EqualTo, Like or IsNull, so these properties
 * act as field names rather than as holders of data. The JsonProperty attribute gives
 * Newtonsoft.Json the name used for each member. ModelQuery nests a UserQuery and a
 * BackendSystemQuery under the user and backend_system names.
 */
using System.Collections.Generic;
using ElviDex.Newtonsoft.Json;
using ElviDex.SDK.PlatformBackend.DTO;
using IDictionary = System.Collections.IDictionary;

namespace ElviDex.SDK.PlatformBackend
{
    /// <summary>
    ///     Schema for field queries (body.q and body.filter)
    /// </summary>
    public class ModelQuery : Queriable<ModelQuery>
    {
        /// <summary>
        /// The id is exposed under uuid, not id, so filters on Id use that name.
        /// </summary>
        [JsonPropertyAttribute("uuid")]
        public string Id { get; }

        [JsonPropertyAttribute("title")]
        public string Title { get; }

        [JsonPropertyAttribute("slug")]
        public string Slug { get; }

        [JsonPropertyAttribute("description")]
        public string Description { get; }

        [JsonPropertyAttribute("status")]
        public ModelStatusEnum Status { get; }

        [JsonPropertyAttribute("user_id")]
        public string UserId { get; }

        [JsonPropertyAttribute("organization_id")]
        public string OrganizationId { get; }

        [JsonPropertyAttribute("visibility")]
        public VisibilityFilterEnum Visibility { get; }

        [JsonPropertyAttribute("visibility_nominal")]
        public VisibilityFilterEnum VisibilityNominal { get; }

        [JsonPropertyAttribute("visibility_user_id")]
        public string VisibilityUserId { get; }

        [JsonPropertyAttribute("backend_access")]
        public bool BackendAccess { get; }

        [JsonPropertyAttribute("bookmarked")]
        public bool Bookmarked { get; }

        /// <summary>
        /// The timestamps are nullable longs with setters, unlike most fields here; ModelApi
        /// filters on DeletedAt with IsNull.
        /// </summary>
        [JsonPropertyAttribute("created_at")]
        public long? CreatedAt { get; set; }

        [JsonPropertyAttribute("updated_at")]
        public long? UpdatedAt { get; set; }

        [JsonPropertyAttribute("deleted_at")]
        public long? DeletedAt { get; set; }

        [JsonPropertyAttribute("document_id")]
        public string DocumentId { get; }

        [JsonPropertyAttribute("prev_id")]
        public string PrevId { get; set; }

        [JsonPropertyAttribute("has_successor")]
        public bool? HasSuccessor { get; set; }

        /// <summary>
        /// Both nested query objects start out initialised and have no setter, so they are never
        /// null on a ModelQuery instance.
        /// </summary>
        [JsonPropertyAttribute("user")]
        public UserQuery User { get; } = new();

        [JsonPropertyAttribute("backend_system")]
        public BackendSystemQuery BackendSystem { get; } = new();

        public ModelQuery() { }
    }

    /// <summary>
    /// Holds the query fields for a user, reachable from ModelQuery through its User property.
    /// </summary>
    public class UserQuery : Queriable<UserQuery>
    {
        [JsonPropertyAttribute("username")]
        public string Username { get; set; }

        [JsonPropertyAttribute("slug")]
        public string Slug { get; set; }

        [JsonPropertyAttribute("first_name")]
        public string FirstName { get; set; }

        [JsonPropertyAttribute("last_name")]
        public string LastName { get; set; }

        [JsonPropertyAttribute("email")]
        public string Email { get; set; }

        [JsonPropertyAttribute("email_exact")]
        public string EmailExact { get; set; }

        [JsonPropertyAttribute("created_at")]
        public long? CreatedAt { get; set; }

        [JsonPropertyAttribute("updated_at")]
        public long? UpdatedAt { get; set; }

        [JsonPropertyAttribute("deleted_at")]
        public long? DeletedAt { get; set; }

        /// <summary>
        /// Unlike the string and timestamp fields above, the visibility, organization and any
        /// fields have no setter.
        /// </summary>
        [JsonPropertyAttribute("visibility")]
        public VisibilityFilterEnum Visibility { get; }

        [JsonPropertyAttribute("visibility_nominal")]
        public VisibilityFilterEnum VisibilityNominal { get; }

        [JsonPropertyAttribute("organization_id")]
        public string OrganizationId { get; }

        [JsonPropertyAttribute("any")]
        public string Any { get; }

        public UserQuery() { }
    }
}
