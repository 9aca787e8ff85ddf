using System.Runtime.Serialization;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Converters;

namespace ElviDex.SDK.PlatformBackend.DTO
{
    [JsonConverter(typeof(NotificationTypeEnumConverter))]
    public enum NotificationTypeEnum
    {
        Unknown = 0,
        [EnumMember(Value = "model-transfer-request")]
        ModelTransferRequest = 1,
        [EnumMember(Value = "model-transfer-accept")]
        ModelTransferAccept = 2,
        [EnumMember(Value = "model-transfer-accepted-automatic")]
        ModelTransferAcceptedAutomatic = 3,
        [EnumMember(Value = "model-transfer-deny")]
        ModelTransferDeny = 4,
        ///<summary>
        /// A model has been confirmed after it has been added to the model list.
        /// </summary>
        [EnumMember(Value = "model-confirmed")]
        ModelConfirmed = 5,
        ///<summary>
        /// A model has been denied after it has been added to the model list.
        /// </summary>
        [EnumMember(Value = "model-denied")]
        ModelDenied = 6,
        /// <summary>
        /// A model script has been confirmed by an access domain (if newly parsed, denied or lost previous access)
        /// </summary>
        [EnumMember(Value = "script-confirmed")]
        ScriptConfirmed = 7,
        /// <summary>
        /// A model script has been denied by an access domain
        /// </summary>
        [EnumMember(Value = "script-denied")]
        ScriptDenied = 8,
        /// <summary>
        /// A model computation failed after it has been parsed.
        /// </summary>
        [EnumMember(Value = "computation-failed")]
        ComputationFailed = 9,
        /// <summary>
        /// A model export failed after it has been computed.
        /// </summary>
        [EnumMember(Value = "export-failed")]
        ExportFailed = 10,
        /// <summary>
        /// The model computation or export was automatically pausen because
        /// the organosation or user run into a credit limit warning
        /// Action is required for the owner.
        /// </summary>
        [EnumMember(Value = "credit-limit-warning")]
        CreditLimitWarning = 11,
        /// <summary>
        /// A model computation or export failed because of a credit
        /// limit error.
        /// Action is required for the owner.
        /// </summary>
        [EnumMember(Value = "credit-limit-error")]
        CreditLimitError = 12,
        /// <summary>
        /// Some model has been shared to the user.
        /// </summary>
        [EnumMember(Value = "model-shared")]
        ModelShared = 13,
        /// <summary>
        /// Some model has been unshared from the user.
        /// </summary>
        [EnumMember(Value = "model-unshared")]
        ModelUnshared = 14,
        /// <summary>
        /// Some savedstate has been shared to the user.
        /// </summary>
        [EnumMember(Value = "saved-state-shared")]
        SavedStateShared = 15,
        /// <summary>
        /// Some savedstate has been unshared from the user.
        /// </summary>
        [EnumMember(Value = "saved-state-unshared")]
        SavedStateUnshared = 16,
        /// <summary>
        /// A savedstate has been created.
        /// </summary>
        [EnumMember(Value = "saved-state-created")]
        SavedStateCreated = 17,
        /// <summary>
        /// A savedstate has been deleted.
        /// </summary>
        [EnumMember(Value = "saved-state-deleted")]
        SavedStateDeleted = 18,
        /// <summary>
        /// User has been invited to the organization
        /// </summary>
        [EnumMember(Value = "organization-invitation")]
        OrganizationInvitation = 19,
        /// <summary>
        /// User has accepted the orgaization invitation
        /// </summary>
        [EnumMember(Value = "organization-invitation-accept")]
        OrganizationInvitationAccept = 20,
        /// <summary>
        /// User has never accepted the organization and wants to block further invitations
        /// </summary>
        [EnumMember(Value = "organization-invitation-blocked")]
        OrganizationInvitationBlocked = 21,
        [EnumMember(Value = "organization-invitation-deny")]
        OrganizationInvitationDeny = 22,
        [EnumMember(Value = "plugin-update")]
        PluginUpdate = 23,
        [EnumMember(Value = "organization-user-suspended")]
        OrganizationUserSuspended = 24,
        [EnumMember(Value = "maintenance")]
        Maintenance = 25,
        [EnumMember(Value = "platform-frontend-update")]
        PlatformFrontendUpdate = 26,
        [EnumMember(Value = "viewer-update")]
        ViewerUpdate = 27,
        [EnumMember(Value = "geometry-backend-update")]
        GeometryBackendUpdate = 28,
        [EnumMember(Value = "platform-backend-update")]
        PlatformBackendUpdate = 29,
        [EnumMember(Value = "generic-update")]
        GenericUpdate = 30,
        [EnumMember(Value = "update")]
        Update = 31,
        [EnumMember(Value = "information")]
        Information = 32,
        [EnumMember(Value = "backend-system-changed")]
        BackendSystemChanged = 33
    }
}
