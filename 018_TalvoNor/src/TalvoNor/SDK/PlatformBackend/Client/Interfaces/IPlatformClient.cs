using ElviDex.SDK.Authentication;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces;
using System;
using System.Drawing;
using System.Threading.Tasks;

namespace ElviDex.SDK.PlatformBackend;

/// <summary>
/// The platform client is the main entry point for the SDK. It provides access to all the APIs.
/// </summary>
public interface IPlatformClient : IDisposable
{
  /// <summary>
  /// Client identifiers (organization_id/user_id)
  /// </summary>
  public string ClientId { get; }

  /// <summary>
  /// Login / Logout wrapper
  /// </summary>
  public IAuthenticationClient AuthenticationClient { get; }

  /// <summary>
  /// All the API methods wrapped in the ApiClient namespace 
  /// </summary>
  public IApiClientApi ApiClientApi { get; }
  /// <summary>
  /// Wrapper for all the methods of the User namespace of the SDK
  /// </summary>
  public IUserApi UserApi { get; }
  /// <summary>
  /// Wrapper for all the methods of the Model namespace of the SDK
  /// </summary>
  public IModelApi ModelApi { get; }
  /// <summary>
  /// Wrapper for all the methods of the Bookmark namespace of the SDK
  /// </summary>
  public IBookmarkApi BookmarkApi { get; }
  /// <summary>
  /// Backend Systems
  /// </summary>
  public IBackendsystemApi BackendsystemApi { get; }
  /// <summary>
  /// Wrapper for all the methods of the Token namespace of the SDK
  /// </summary>
  public ITokenApi TokenApi { get; }
  /// <summary>
  /// Wrapper for all the methods of the SavedState namespace of the SDK
  /// </summary>
  public ISavedStateApi SavedStateApi { get; }
  /// <summary>
  /// Wrapper for all the methods of the ModelSharing namespace of the SDK
  /// </summary>
  public IModelSharingApi ModelSharingApi { get; }
  /// <summary>
  /// Wrapper for all the methods of the SavedStateSharing namespace of the SDK
  /// </summary>
  public ISavedStateSharingApi SavedStateSharingApi { get; }
  /// <summary>
  /// Wrapper for all the methods of the Organization namespace of the SDK
  /// </summary>
  public IOrganizationApi OrganizationApi { get; }
  /// <summary>
  /// Returns a list of documents associated with the current user.
  /// </summary>
  public IDocumentApi DocumentApi { get; }

  /// <summary>
  /// Wrapper for all the methods of the Stargate namespace of the SDK
  /// </summary>
  public IStargateApi StargateApi { get; }

  /// <summary>
  /// API for domains
  /// </summary>
  public IDomainApi DomainApi { get; }

  /// <summary>
  /// API for notifications
  /// </summary>
  public INotificationApi NotificationApi { get; }

  /// <summary>
  /// API for model transfer
  /// </summary>
  public IModelTransferApi ModelTransferApi { get; }

  /// <summary>
  /// API for SDTF API Tokens
  /// </summary>
  public IApiTokenApi ApiTokenApi { get; }

  /// <summary>
  /// API for policies
  /// </summary>
  public IPolicyApi PolicyApi { get; }

  /// <summary>
  /// API for OpenID Providers
  /// </summary>
  public IOpenIdProviderApi OpenIdProviderApi { get; }

  /// <summary>
  /// API for getting tags
  /// </summary>
  public ITagApi TagApi { get; }

  /// <summary>
  /// API for images
  /// </summary>
  public IImageApi ImageApi { get; }

  /// <summary>
  /// API for user secrets
  /// </summary>
  public IUserSecretsApi UserSecretsApi { get; }

  /// <summary>
  /// API for organization secrets
  /// </summary>
  public IOrganizationSecretsApi OrganizationSecretsApi { get; }

  /// <summary>
  /// API for user credit metrics
  /// </summary>
  public IUserCreditMetricsApi UserCreditMetricsApi { get; }

  /// <summary>
  /// API for organization credit metrics
  /// </summary>
  public IOrganizationCreditMetricsApi OrganizationCreditMetricsApi { get; }

  /// <summary>
  /// API for querying timing execution logs.
  /// </summary>
  public IJobLogApi JobLogsApi { get; }

  /// <summary>
  /// API for webhooks.
  /// </summary>
  public IWebhookApi WebhookApi { get; }

  /// <summary>
  /// Shortcut method to download a Bitmap image from a given URL.
  /// In case of a HTTP error, the corresponding exception is thrown.
  /// </summary>
  /// <param name="imageUrl">URL of the image</param>
  /// <returns>The downloaded bitmap image</returns>
  public Task<Bitmap> DownloadImage(string imageUrl);

  /// <summary>
  /// Get the platform frontend URL for authentication.
  /// </summary>
  public string GetPlatformFrontendUrl();
}
