/*
 * Declares, for each platform resource, the names its get and query actions can embed. Members map
 * to lower-case wire texts through EnumMember, while their numbers are implicit and follow
 * declaration order. Many enums are empty: they still type the action, but no field can be named,
 * and their default value 0 matches no member.
 */
using System.Runtime.Serialization;

namespace ElviDex.SDK.PlatformBackend
{
    // The embeddable fields of the platform resources that had none declared. A resource whose DTOs
    // hold no nested resource has none (the enum only types the get/query actions).

    public enum ApiClientGetEmbeddableFields
    {
    }

    public enum ApiClientQueryEmbeddableFields
    {
    }

    public enum ApiTokenGetEmbeddableFields
    {
    }

    public enum ApiTokenQueryEmbeddableFields
    {
    }

    public enum BackendSystemGetEmbeddableFields
    {
    }

    public enum BackendSystemQueryEmbeddableFields
    {
    }

    public enum BookmarkEmbeddableFields
    {
    }

    public enum DocumentGetEmbeddableFields
    {
    }

    public enum DocumentQueryEmbeddableFields
    {
    }

    public enum JobLogEmbeddableFields
    {
    }

    /// <summary>
    /// Numbers are implicit: Model is 0, User 1, Provider 2. Reordering changes the numbers but not
    /// the EnumMember texts.
    /// </summary>
    public enum ModelSharingGetEmbeddableFields
    {
        [EnumMember(Value = "model")]
        Model,
        [EnumMember(Value = "user")]
        User,
        [EnumMember(Value = "provider")]
        Provider
    }

    /// <summary>
    /// The members, texts and order are the same as in the Get variant, but nothing in code ties
    /// the two together.
    /// </summary>
    public enum ModelSharingQueryEmbeddableFields
    {
        [EnumMember(Value = "model")]
        Model,
        [EnumMember(Value = "user")]
        User,
        [EnumMember(Value = "provider")]
        Provider
    }

    public enum ModelTransferGetEmbeddableFields
    {
        [EnumMember(Value = "receiver")]
        Receiver,
        [EnumMember(Value = "user")]
        User,
        [EnumMember(Value = "model")]
        Model
    }

    public enum ModelTransferQueryEmbeddableFields
    {
        [EnumMember(Value = "receiver")]
        Receiver,
        [EnumMember(Value = "user")]
        User,
        [EnumMember(Value = "model")]
        Model
    }

    public enum NotificationGetEmbeddableFields
    {
        [EnumMember(Value = "receiver")]
        Receiver,
        [EnumMember(Value = "user")]
        User,
        [EnumMember(Value = "model")]
        Model,
        /// <summary>
        /// The wire text is snake_case ("saved_state"), unlike the member name, so the EnumMember
        /// value must be used, not the name.
        /// </summary>
        [EnumMember(Value = "saved_state")]
        SavedState,
        [EnumMember(Value = "document")]
        Document,
        [EnumMember(Value = "organization")]
        Organization
    }

    /// <summary>
    /// Only a Query enum is declared for organization users; there is no Get counterpart.
    /// </summary>
    public enum OrganizationUserQueryEmbeddableFields
    {
    }

    public enum OrganizationSecretsGetEmbeddableFields
    {
    }

    public enum OrganizationSecretsQueryEmbeddableFields
    {
    }

    public enum UserSecretsGetEmbeddableFields
    {
    }

    public enum UserSecretsQueryEmbeddableFields
    {
    }

    public enum OrganizationCreditMetricsGetEmbeddableFields
    {
    }

    public enum OrganizationCreditMetricsQueryEmbeddableFields
    {
    }

    public enum UserCreditMetricsGetEmbeddableFields
    {
    }

    public enum UserCreditMetricsQueryEmbeddableFields
    {
    }

    public enum OrganizationAnalyticsGetEmbeddableFields
    {
    }

    public enum OrganizationAnalyticsQueryEmbeddableFields
    {
    }

    public enum UserAnalyticsGetEmbeddableFields
    {
    }

    public enum UserAnalyticsQueryEmbeddableFields
    {
    }

    public enum PolicyGetEmbeddableFields
    {
    }

    public enum PolicyQueryEmbeddableFields
    {
    }

    /// <summary>
    /// Like Bookmark and JobLog, Stargate has a single enum rather than a Get/Query pair.
    /// </summary>
    public enum StargateEmbeddableFields
    {
    }

    public enum TokenGetEmbeddableFields
    {
    }

    public enum TokenQueryEmbeddableFields
    {
    }
}
