using ElviDex.Newtonsoft.Json;
using ElviDex.SDK.Util;
using System;
using System.Collections.Generic;

namespace ElviDex.SDK.PlatformBackend.DTO
{
    /// <summary>
    /// Policies DTO
    /// </summary>
    public class PolicyDto<TPerm, TPolicy>
    {
        /// <summary>
        /// The unique ID
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// The type of the policy.
        /// </summary>
        [JsonProperty("type")]
        public PolicyTypeEnum Type { get; set; }

        /// <summary>
        /// The alias of the policy, unique per type.
        /// </summary>
        [JsonProperty("alias")]
        public TPolicy Alias { get; set; }

        /// <summary>
        /// The description of the policy.
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// The role that the user must have to share a model by this policy.
        /// </summary>
        [JsonProperty("required_role")]
        public string RequiredRole { get; set; }

        /// <summary>
        /// Allowed permissions wrapped as dictionary. Allowed permissions define which operations can be performed on a model granted by this policy.
        /// </summary>
        [JsonProperty("allowed_permissions")]
        public Dictionary<string, bool> _AllowedPermissions { get; set; }

        /// <summary>
        /// Allowed permissions. Allowed permissions define which operations can be performed on a model granted by this policy.
        /// </summary>
        [JsonIgnore]
        public Dictionary<TPerm, bool> AllowedPermissions => JsonUtils.JsonDictionaryCasting<TPerm, bool>(_AllowedPermissions);

        /// <summary>
        /// Denied permissions wrapped as dictionary. Denied permissions define which operations cannot be performed on a model granted by this policy.
        /// </summary>
        [JsonProperty("denied_permissions")]
        public Dictionary<string, bool> _DeniedPermissions { get; set; }

        /// <summary>
        /// Denied permissions. Denied permissions define which operations cannot be performed on a model granted by this policy.
        /// </summary>
        [JsonIgnore]
        public Dictionary<TPerm, bool> DeniedPermissions => JsonUtils.JsonDictionaryCasting<TPerm, bool>(_DeniedPermissions);

        /// <summary>
        /// A combination of allowed and denied permissions as dictionary.
        /// </summary>
        [JsonProperty("permissions")]
        public Dictionary<string, PermissionStatusEnum> _Permissions { get; set; }

        /// <summary>
        /// A combination of allowed and denied permissions.
        /// </summary>
        [JsonIgnore]
        public Dictionary<TPerm, PermissionStatusEnum> Permissions => JsonUtils.JsonDictionaryCasting<TPerm, PermissionStatusEnum>(_Permissions);

        /// <summary>
        /// The required features of the receiving user to take advantage of the policy.
        /// </summary>
        [JsonProperty("features_receiver")]
        public PolicyRequiredFeaturesDto FeaturesReceiver { get; set; }

        /// <summary>
        /// The required features of the sharing user to take advantage of the policy.
        /// </summary>
        [JsonProperty("features_provider")]
        public PolicyRequiredFeaturesDto FeaturesProvider { get; set; }
    }

    /// <summary>
    /// Required Features DTO
    /// </summary>
    public class PolicyRequiredFeaturesDto
    {
        /// <summary>
        /// Required Features
        /// </summary>
        [JsonProperty("features")]
        public List<RequiredFeatureEnum> Features { get; set; }
    }


    /// <summary>
    /// Saved state sharing policy DTO
    /// </summary>
    public class SavedStateSharingPolicyDto
    {
        /// <summary>
        /// The ID of the sharing.
        /// </summary>
        [JsonProperty("id")]
        public string SharingId { get; internal set; }

        /// <summary>
        /// The policy alias.
        /// </summary>
        [JsonProperty("policy_alias")]
        public PolicyAliasSavedStateEnum PolicyAlias { get; internal set; }

        /// <summary>
        /// True if the provider has the needed features to share the saved state.
        /// </summary>
        [JsonProperty("provider_has_features")]
        public bool ProviderHasFeatures { get; internal set; }
        /// <summary>
        /// True if the receiver has the needed features to take advantage of the policy.
        /// </summary>
        [JsonProperty("receiver_has_features")]
        public bool ReceiverHasFeatures { get; internal set; }


    }

    /// <summary>
    /// Saved state sharing DTO
    /// </summary>
    public class SavedStateSharingDto : SavedStateSharingPolicyDto
    {
        /// <summary>
        /// The ID of the saved state.
        /// </summary>
        [JsonProperty("saved_state_id")]
        public string SavedStateId { get; internal set; }

        /// <summary>
        /// The user ID of the receiver.
        /// </summary>
        [JsonProperty("user_id")]
        public string UserId { get; internal set; }

        /// <summary>
        /// The saved state details
        /// </summary>
        [JsonProperty("saved_state")]
        public SavedStateMinimalDto SavedState { get; internal set; }

        /// <summary>
        /// The receiver user details.
        /// </summary>
        [JsonProperty("user")]
        public UserMinimalDto User { get; internal set; }

        /// <summary>
        /// The provider user details.
        /// </summary>
        [JsonProperty("provider")]
        public UserMinimalDto Provider { get; internal set; }
    }

    /// <summary>
    /// Saved state sharing DTO, grouped by receiver.
    /// </summary>
    public class SavedStateSharingGroupedByUserDto
    {
        /// <summary>
        /// The user ID of the receiver.
        /// </summary>
        [JsonProperty("user_id")]
        public string UserId { get; internal set; }

        /// <summary>
        /// The receiver user details.
        /// </summary>
        [JsonProperty("user")]
        public UserMinimalDto User { get; internal set; }

        /// <summary>
        /// The sharings with policies for one user.
        /// </summary>
        [JsonProperty("policies")]
        public IEnumerable<SavedStateSharingPolicyDto> Policies { get; internal set; }
    }

    /// <summary>
    /// SavedStateMinimalDto
    /// </summary>
    public class SavedStateMinimalDto : PolicyPermissionsDto<PolicyAliasSavedStateEnum, PermissionSavedStateEnum>
    {
        #pragma warning disable CS1591
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
        [JsonProperty("model_id")]
        public string ModelId { get; set; }
        [JsonProperty("model")]
        public ModelPublicDto Model { get; set; }
        [JsonProperty("image_id")]
        public string ImageId { get; set; }
        [JsonProperty("image")]
        public ImagePublicDto Image { get; set; }
        #pragma warning restore CS1591
    }

    public class SavedStatePublicDto : SavedStateMinimalDto
    {
        #pragma warning disable CS1591
        [JsonProperty("owner_id")]
        public string OwnerId { get; set; }
        [JsonProperty("owner")]
        public UserMinimalDto Owner { get; set; }
        [JsonProperty("parameters")]
        public IDictionary<string, string> Parameters { get; set; }
        [JsonProperty("organization")]
        public OrganizationPublicDto Organization { get; set; }
        [JsonProperty("visibility")]
        public VisibilityEnum Visibility { get; set; }
        [JsonProperty("visibility_nominal")]
        public VisibilityEnum VisibilityNominal { get; set; }
        [JsonProperty("created_at")]
        public Int64? CreatedAt { get; set; }
        [JsonProperty("updated_at")]
        public Int64? UpdatedAt { get; set; }
        [JsonProperty("settings")]
        [JsonConverter(typeof(EmptyArrayWorkaroundReader))]
        public SavedStateSettingsDto Settings { get; set; }

        [JsonProperty("show_iframe")]
        public bool ShowIframe { get; set; }
        #pragma warning restore CS1591
    }

    /// <summary>
    /// SavedStateDto
    /// </summary>
    public class SavedStateDto : SavedStatePublicDto
    {

    }

    /// <summary>
    /// SavedStateAdminDto
    /// </summary>
    public class SavedStateAdminDto : SavedStateDto
    {

    }

    public class SavedStateSettingsDto
    {
        #pragma warning disable CS1591
        [JsonProperty("viewer_settings")]
        public ElviDex.Newtonsoft.Json.Linq.JObject ViewerSettings;
        [JsonProperty("version")]
        public string Version { get; set; }
        #pragma warning restore CS1591
    }

    /// <summary>
    /// Contains context information about why a policy is denied.
    /// </summary>
    public class PoliciesDeniedContext
    {
        /// <summary>
        /// The features that the sharing user (provider) is missing to take advantage of a policy.
        /// </summary>
        [JsonProperty("provider_missing_features")]
        public List<RequiredFeatureEnum> ProviderMissingFeatures { get; internal set; }
        /// <summary>
        /// The features that the receiving user (receiver) is missing to take advantage of the policy.
        /// </summary>
        [JsonProperty("receiver_missing_features")]
        public List<RequiredFeatureEnum> ReceiverMissingFeatures { get; internal set; }
    }

    /// <summary>
    /// Policy and permission DTO
    /// </summary>
    public class PolicyPermissionsDto<Tpolicy, Tpermission>
    {
        /// <summary>
        /// The policies granted to the saved state. Only populated if the policies are requested.
        /// </summary>
        [JsonProperty("policies_granted")]
        public List<Tpolicy> PoliciesGranted { get; internal set; }
        /// <summary>
        /// The policies denied to the saved state. Only populated if the policies are requested.
        /// </summary>
        [JsonProperty("policies_denied")]
        public List<Tpolicy> PoliciesDenied { get; internal set; }
        /// <summary>
        /// The permissions of the saved state. Only populated if the permissions are requested.
        /// </summary>
        [JsonProperty("permissions")]
        public List<Tpermission> Permissions { get; internal set; }
        /// <summary>
        /// Context information about why a policiy is denied.
        /// </summary>
        [JsonProperty("policies_denied_context")]
        public Dictionary<string, PoliciesDeniedContext> PoliciesDeniedContext { get; internal set; }
    }

    /// <summary>
    /// Model share policy DTO
    /// </summary>
    public class ModelSharingPolicyDto
    {

        /// <summary>
        /// The ID of the sharing.
        /// </summary>
        [JsonProperty("id")]
        public string SharingId { get; internal set; }

        /// <summary>
        /// The policy alias.
        /// </summary>
        [JsonProperty("policy_alias")]
        public PolicyAliasModelEnum PolicyAlias { get; internal set; }
        /// <summary>
        /// True if the provider has the needed features to share the model.
        /// </summary>
        [JsonProperty("provider_has_features")]
        public bool ProviderHasFeatures { get; internal set; }
        /// <summary>
        /// True if the receiver has the needed features to take advantage of the policy.
        /// </summary>
        [JsonProperty("receiver_has_features")]
        public bool ReceiverHasFeatures { get; internal set; }


    }

    /// <summary>
    /// Model sharing DTO
    /// </summary>
    public class ModelSharingDto : ModelSharingPolicyDto {

        /// <summary>
        /// The ID of the model.
        /// </summary>
        [JsonProperty("model_id")]
        public string ModelId { get; internal set; }
        /// <summary>
        /// The user ID of the receiver.
        /// </summary>
        [JsonProperty("user_id")]
        public string UserId { get; internal set; }

        /// <summary>
        /// The model details.
        /// </summary>
        [JsonProperty("model")]
        public ModelBaseDto Model { get; internal set; }

        /// <summary>
        /// The receiver user details.
        /// </summary>
        [JsonProperty("user")]
        public UserMinimalDto User { get; internal set; }

        /// <summary>
        /// The provider user details.
        /// </summary>
        [JsonProperty("provider")]
        public UserMinimalDto Provider { get; internal set; }
    }
    
    /// <summary>
    /// Model sharing DTO, grouped by receiver.
    /// </summary>
    public class ModelSharingGroupedByUserDto {
        /// <summary>
        /// The user ID of the receiver.
        /// </summary>
        [JsonProperty("user_id")]
        public string UserId { get; internal set; }

        /// <summary>
        /// The receiver user details.
        /// </summary>
        [JsonProperty("user")]
        public UserMinimalDto User { get; internal set; }

        /// <summary>
        /// The sharings with policies for one user.
        /// </summary>
        [JsonProperty("policies")]
        public IEnumerable<ModelSharingPolicyDto> Policies { get; internal set; }
    }
    /// <summary>
    /// Model share create DTO
    /// </summary>
    public class ModelSharingCreateDto {
        /// <summary>
        /// The ID of the model to share.
        /// </summary>
        [JsonProperty("model_id")]
        public string ModelId { get; set; }
        /// <summary>
        /// User ID of the receiver.
        /// </summary>
        [JsonProperty("user_id")]
        public string UserId { get; set; }
        /// <summary>
        /// The policy alias.
        /// </summary>
        [JsonProperty("policy_alias")]
        public PolicyAliasModelEnum PolicyAlias { get; set; }
    }
    /// <summary>
    /// Model sharing mulitple policies create DTO
    /// </summary>
    public class ModelSharingMuliplePoliciesCreateDto {
        /// <summary>
        /// The ID of the model to share.
        /// </summary>
        [JsonProperty("model_id")]
        public string ModelId { get; set; }
        /// <summary>
        /// User ID of the receiver.
        /// </summary>
        [JsonProperty("user_id")]
        public string UserId { get; set; }
        /// <summary>
        /// The policy aliases.
        /// </summary>
        [JsonProperty("policy_aliases")]
        public List<PolicyAliasModelEnum> PolicyAliases { get; set; }
    }
}
