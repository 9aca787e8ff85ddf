namespace ElviDex.SDK.PlatformBackend.DTO;

using System.Collections.Generic;
using ElviDex.Newtonsoft.Json;

/// <summary>
/// DTO for patching user information.
/// All properties are optional.
/// </summary>
public class UserPatchDto
{
    /// <summary>
    /// New username for authentication.
    /// Cannot be changed if connected to an identity provider.
    /// </summary>
    [JsonProperty("username")]
    public string? Username { get; set; }
    
    /// <summary>
    /// URL to the user's profile picture.
    /// </summary>
    [JsonProperty("avatar")]
    public string? Avatar{ get; set; }
    
    /// <summary>
    /// User's location or city.
    /// </summary>
    [JsonProperty("location")]
    public string? Location { get; set; }
    
    /// <summary>
    /// User's website address.
    /// </summary>
    [JsonProperty("website")]
    public string? Website { get; set; }

    /// <summary>
    /// Facebook username without URL prefix.
    /// </summary>
    [JsonProperty("facebook_id")]
    public string? FacebookId { get; set; }
    
    /// <summary>
    /// Instagram username without URL prefix.
    /// </summary>
    [JsonProperty("instagram_id")]
    public string? InstagramId { get; set; }
    
    /// <summary>
    /// McNeel Discourse username without URL prefix.
    /// </summary>
    [JsonProperty("mcneel_id")]
    public string? McneelId { get; set; }
    
    /// <summary>
    /// LinkedIn username without URL prefix.
    /// </summary>
    [JsonProperty("linkedin_id")]
    public string? LinkedinId { get; set; }

    /// <summary>
    /// Twitter username without URL prefix.
    /// </summary>
    [JsonProperty("twitter_id")]
    public string? TwitterId { get; set; }
    
    /// <summary>
    /// Short user biography information.
    /// </summary>
    [JsonProperty("bio")]
    public string? Bio { get; set; }
    
    /// <summary>
    /// Email addresses allowed to perform global actions, like creating organizations.
    /// Default is ElviDex domains.
    /// </summary>
    [JsonProperty("global_accessdomains")]
    public List<string>? GlobalAccessdomains { get; set; }
    
    /// <summary>
    /// Subscription status for product announcement newsletters.
    /// </summary>
    [JsonProperty("newsletter_subscribed")]
    public bool? NewsletterSubscribed { get; set; }
    
    /// <summary>
    /// User's first name, required for team members.
    /// </summary>
    [JsonProperty("first_name")]
    public string? FirstName { get; set; }
    
    /// <summary>
    /// User's last name, required for team members.
    /// </summary>
    [JsonProperty("last_name")]
    public string? LastName { get; set; }

    /// <summary>
    /// User's country, required for team members.
    /// </summary>
    [JsonProperty("country")]
    public string? Country { get; set; }
    
    /// <summary>
    /// Name of user's company, required for team members.
    /// </summary>
    [JsonProperty("company_name")]
    public string? CompanyName { get; set; }

    /// <summary>
    /// Reason for using ElviDex, required for team members.
    /// </summary>
    [JsonProperty("using_reason")]
    public string? UsingReason { get; set; }
    
    /// <summary>
    /// How the user learned about ElviDex, required for team members.
    /// </summary>
    [JsonProperty("know_source")]
    public string? KnowSource { get; set; }
    
    /// <summary>
    /// Grasshopper proficiency level, required for team members.
    /// </summary>
    [JsonProperty("grasshopper_knowhow")]
    public string? GrasshopperKnowhow { get; set; }
    
    /// <summary>
    /// User's industry, required for team members.
    /// </summary>
    [JsonProperty("industry")]
    public string? Industry { get; set; }
    
    /// <summary>
    /// Whether email is visible to other users.
    /// </summary>
    [JsonProperty("expose_email")]
    public bool? ExposeEmail { get; set; }
    
    /// <summary>
    /// Default model visibility setting.
    /// </summary>
    [JsonProperty("visibility")]
    public VisibilityEnum? Visibility { get; set; }
    
    /// <summary>
    /// Whether non-team members can share models if visibility is public.
    /// </summary>
    [JsonProperty("allow_sharing")]
    public bool? AllowSharing { get; set; }
    
    /// <summary>
    /// Whether users can create shareable links for models.
    /// </summary>
    [JsonProperty("allow_link_sharing")]
    public bool? AllowLinkSharing { get; set; }
    
    /// <summary>
    /// URL-friendly name for user's public profile address.
    /// Can only contain lowercase letters, numbers, underscores, and dashes.
    /// </summary>
    [JsonProperty("slug")]
    public string? Slug { get; set; }
    
    /// <summary>
    /// Whether users must provide an authentication token for embedded models.
    /// Takes precedence over organization settings.
    /// </summary>
    [JsonProperty("force_require_token")]
    public bool? ForceRequireToken { get; set; }
    
    /// <summary>
    /// System identifier to set.
    /// Only the specific system matching this identifier can act on the user's behalf.
    /// </summary>
    [JsonProperty("backend_system_id")]
    public string? BackendSystemId { get; set; }
    
    /// <summary>
    /// Alias for the system identifier.
    /// </summary>
    [JsonProperty("backend_system_alias")]
    public string? BackendSystemAlias { get; set; }
    
    /// <summary>
    /// Email notification preferences by category.
    /// </summary>
    [JsonProperty("mailing")]
    public Dictionary<string, bool>? Mailing { get; set; }
    
    /// <summary>
    /// Whether to apply user individual limit (true) or organization limit (false).
    /// </summary>
    [JsonProperty("limit_credit_consumption")]
    public bool? LimitCreditConsumption { get; set; }
    
    /// <summary>
    /// Whether to auto-accept any incoming model transfer.
    /// May result in unintended consequences.
    /// </summary>
    [JsonProperty("transfers_accept_any")]
    public bool? TransfersAcceptAny { get; set; }
    
    /// <summary>
    /// Whether to clear all models' public sharing upon transfer.
    /// Defaults to true.
    /// </summary>
    [JsonProperty("transfers_clear_sharing")]
    public bool? TransfersClearSharings { get; set; }
    
    /// <summary>
    /// Whether to share back the model with previous user upon transfer.
    /// Defaults to true.
    /// </summary>
    [JsonProperty("transfers_accept_shareback")]
    public bool? TransfersAcceptShareback { get; set; }
    
    /// <summary>
    /// User's current password, required for changing password.
    /// </summary>
    [JsonProperty("old_password")]
    public string? OldPassword { get; set; }
    
    /// <summary>
    /// New password to set.
    /// </summary>
    [JsonProperty("new_password")]
    public string? NewPassword { get; set; }
    
    /// <summary>
    /// Confirmation of new password, must match newPassword.
    /// </summary>
    [JsonProperty("new_password_confirmation")]
    public string? NewPasswordConfirmation { get; set; }
    
    /// <summary>
    /// Whether user is authorized to receive webhooks.
    /// </summary>
    [JsonProperty("webhook_receiver")]
    public bool? WebhookReceiver { get; set; }
    
    /// <summary>
    /// Secret used to create signatures for resource identification.
    /// Required if webhookReceiver is true.
    /// The full secret is never returned in outgoing calls.
    /// </summary>
    [JsonProperty("webhook_secret")]
    public string? WebhookSecret { get; set; }
    
    /// <summary>
    /// Confirmation of webhook secret, must match webhookSecret if provided.
    /// </summary>
    [JsonProperty("webhook_secret_confirmation")]
    public string? WebhookSecretConfirmation { get; set; }
    
    /// <summary>
    /// Maximum allowable number of credits the user can spend per session.
    /// Session refers to a browser session (e.g. between page clicks) or compute session.
    /// A new session starts 8 hours after creating the last browser session or 3 hours after the last computation has been performed.
    /// </summary>
    [JsonProperty("max_excess_credits")]
    public long? MaxExcessCredits { get; set; }
}
