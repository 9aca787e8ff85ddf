using System;
using System.Runtime.Serialization;
using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.PlatformBackend.DTO
{
    /// <summary>
    /// Policies by which a model is shared.
    /// </summary>
    [JsonConverter(typeof(PolicyAliasModelEnumConverter))]
    public enum PolicyAliasModelEnum
    {
        Unknown = 0,
        [EnumMember(Value = "view")]
        View = 1,
        [EnumMember(Value = "export")]
        Export = 2,
        [EnumMember(Value = "edit")]
        Edit = 3
    }

    /// <summary>
    /// Policies by which a saved state is shared.
    /// </summary>
    [JsonConverter(typeof(PolicyAliasSavedStateEnumConverter))]
    public enum PolicyAliasSavedStateEnum
    {
        Unknown = 0,
        [EnumMember(Value = "view")]
        View = 1,
        [EnumMember(Value = "edit")]
        Edit = 2
    }

    /// <summary>
    /// Policies granted on a user.
    /// </summary>
    [JsonConverter(typeof(PolicyAliasUserEnumConverter))]
    public enum PolicyAliasUserEnum
    {
        Unknown = 0,
        [EnumMember(Value = "view")]
        View = 1
    }

    /// <summary>
    /// Policies granted on an organization.
    /// </summary>
    [JsonConverter(typeof(PolicyAliasOrganizationEnumConverter))]
    public enum PolicyAliasOrganizationEnum
    {
        Unknown = 0,
        [EnumMember(Value = "view")]
        View = 1
    }

    /// <summary>
    /// The kind of resource a policy applies to.
    /// </summary>
    [JsonConverter(typeof(PolicyTypeEnumConverter))]
    public enum PolicyTypeEnum
    {
        Unknown = 0,
        [EnumMember(Value = "model")]
        Model = 1,
        [EnumMember(Value = "saved_state")]
        SavedState = 2,
        [EnumMember(Value = "user")]
        User = 3,
        [EnumMember(Value = "organization")]
        Organization = 4
    }

    /// <summary>
    /// Operations the requesting user may perform on a model.
    /// </summary>
    [JsonConverter(typeof(PermissionModelEnumConverter))]
    public enum PermissionModelEnum
    {
        Unknown = 0,
        [EnumMember(Value = "get")]
        Get = 1,
        [EnumMember(Value = "patch")]
        Patch = 2,
        [EnumMember(Value = "delete")]
        Delete = 3,
        [EnumMember(Value = "get-token-scope-group-view")]
        GetTokenScopeGroupView = 4,
        [EnumMember(Value = "get-token-scope-group-export")]
        GetTokenScopeGroupExport = 5,
        [EnumMember(Value = "get-token-scope-group-owner")]
        GetTokenScopeGroupOwner = 6,
        [EnumMember(Value = "get-token-scope-group-analytics")]
        GetTokenScopeGroupAnalytics = 7
    }

    /// <summary>
    /// Operations the requesting user may perform on a saved state.
    /// </summary>
    [JsonConverter(typeof(PermissionSavedStateEnumConverter))]
    public enum PermissionSavedStateEnum
    {
        Unknown = 0,
        [EnumMember(Value = "get")]
        Get = 1,
        [EnumMember(Value = "patch")]
        Patch = 2,
        [EnumMember(Value = "delete")]
        Delete = 3
    }

    /// <summary>
    /// Operations the requesting user may perform on a user.
    /// </summary>
    [JsonConverter(typeof(PermissionUserEnumConverter))]
    public enum PermissionUserEnum
    {
        Unknown = 0,
        [EnumMember(Value = "get")]
        Get = 1,
        [EnumMember(Value = "patch")]
        Patch = 2,
        [EnumMember(Value = "delete")]
        Delete = 3
    }

    /// <summary>
    /// Operations the requesting user may perform on an organization.
    /// </summary>
    [JsonConverter(typeof(PermissionOrganizationEnumConverter))]
    public enum PermissionOrganizationEnum
    {
        Unknown = 0,
        [EnumMember(Value = "get")]
        Get = 1,
        [EnumMember(Value = "patch")]
        Patch = 2,
        [EnumMember(Value = "delete")]
        Delete = 3
    }

    /// <summary>
    /// Whether a policy allows or denies a permission.
    /// </summary>
    [JsonConverter(typeof(PermissionStatusEnumConverter))]
    public enum PermissionStatusEnum
    {
        Unknown = 0,
        [EnumMember(Value = "allowed")]
        Allowed = 1,
        [EnumMember(Value = "denied")]
        Denied = 2
    }

    /// <summary>
    /// Account features a policy or API client requires.
    /// </summary>
    [JsonConverter(typeof(RequiredFeatureEnumConverter))]
    public enum RequiredFeatureEnum
    {
        Unknown = 0,
        [EnumMember(Value = "sharing")]
        Sharing = 1,
        [EnumMember(Value = "organization")]
        Organization = 4
    }

    /// <summary>
    /// The kind of a model ticket.
    /// </summary>
    [JsonConverter(typeof(TicketTypeEnumConverter))]
    public enum TicketTypeEnum
    {
        Unknown = 0,
        [EnumMember(Value = "")]
        Embedding = 1,
        [EnumMember(Value = "backend")]
        Backend = 2
    }

    /// <summary>
    /// Scopes of a backend-system token of a user.
    /// </summary>
    [JsonConverter(typeof(UserTokenScopeEnumConverter))]
    public enum UserTokenScopeEnum
    {
        Unknown = 0,
        [EnumMember(Value = "group.analytics")]
        GroupAnalytics = 1
    }

    /// <summary>
    /// Scopes of a backend-system token of an organization.
    /// </summary>
    [JsonConverter(typeof(OrganizationTokenScopeEnumConverter))]
    public enum OrganizationTokenScopeEnum
    {
        Unknown = 0,
        [EnumMember(Value = "group.analytics")]
        GroupAnalytics = 1
    }

}

namespace ElviDex.SDK.PlatformBackend.DTO
{
    public class PolicyAliasModelEnumConverter : UnknownFallbackEnumConverter<PolicyAliasModelEnum> { }
    public class PolicyAliasSavedStateEnumConverter : UnknownFallbackEnumConverter<PolicyAliasSavedStateEnum> { }
    public class PolicyAliasUserEnumConverter : UnknownFallbackEnumConverter<PolicyAliasUserEnum> { }
    public class PolicyAliasOrganizationEnumConverter : UnknownFallbackEnumConverter<PolicyAliasOrganizationEnum> { }
    public class PolicyTypeEnumConverter : UnknownFallbackEnumConverter<PolicyTypeEnum> { }
    public class PermissionModelEnumConverter : UnknownFallbackEnumConverter<PermissionModelEnum> { }
    public class PermissionSavedStateEnumConverter : UnknownFallbackEnumConverter<PermissionSavedStateEnum> { }
    public class PermissionUserEnumConverter : UnknownFallbackEnumConverter<PermissionUserEnum> { }
    public class PermissionOrganizationEnumConverter : UnknownFallbackEnumConverter<PermissionOrganizationEnum> { }
    public class PermissionStatusEnumConverter : UnknownFallbackEnumConverter<PermissionStatusEnum> { }
    public class RequiredFeatureEnumConverter : UnknownFallbackEnumConverter<RequiredFeatureEnum> { }
}
