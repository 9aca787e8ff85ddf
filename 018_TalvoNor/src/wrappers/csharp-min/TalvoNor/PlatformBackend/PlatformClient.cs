/*
 * Builds one facade over the platform backend's resource APIs. The constructor makes a single
 * PlatformHttpClient from the authentication client and environment and hands it to each resource
 * API except WebhookApi, so they all share its client-id header, its "/api/v1" URL prefix, its
 * bearer-token headers and its single retry after a token refresh. WebhookApi instead gets its own
 * BaseHttpClient plus the raw endpoint. Beside the resource APIs, the class downloads thumbnails
 * with a separate HttpClient and exposes the frontend URL. Dispose releases the shared
 * PlatformHttpClient.
 */
using System;
using System.Threading.Tasks;
using ElviDex.SDK.Authentication;
using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.Client.Resources;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces;
using ApiClientApi = ElviDex.SDK.PlatformBackend.Client.Resources.ApiClientApi;
using StargateApi = ElviDex.SDK.PlatformBackend.Client.Resources.StargateApi;
using JobLogApi = ElviDex.SDK.PlatformBackend.Client.Resources.JobLogApi;
using WebhookApi = ElviDex.SDK.PlatformBackend.Client.Resources.WebhookApi;
using System.Drawing;
using System.Net.Http;

namespace ElviDex.SDK.PlatformBackend
{
    #region Client

    /// <summary>
    /// Construct this type before using any resource API, because each API is only wired up in the
    /// constructor.
    /// </summary>
    public class PlatformClient : IPlatformClient, IDisposable
    {
        #region Members

        /// <summary>
        /// Base client containing functions to perform a generic request to the platform
        /// </summary>
        private PlatformHttpClient BaseClient { get; set; }

        /// <summary>
        /// Platform endpoint for performing login and validation processes
        /// </summary>
        private IPlatformClientEnvironment PlatformClientEnvironment { get; set; }

        public string ClientId
        {
            // Reads through to the authentication client on every call, while PlatformHttpClient
            // copies ClientId into its header once, at construction.
            get { return AuthenticationClient.ClientId; }
        }
        #endregion

        #region Public Members
        /// <summary>
        /// The same instance is handed to PlatformHttpClient, which calls GetAccessToken and
        /// RefreshToken on it for every token-bearing request.
        /// </summary>
        public IAuthenticationClient AuthenticationClient { get; private set; }
        public IApiClientApi ApiClientApi { get; private set; }
        public IUserApi UserApi { get; private set; }
        public IModelApi ModelApi { get; private set; }
        public IBookmarkApi BookmarkApi { get; private set; }
        public IBackendsystemApi BackendsystemApi { get; private set; }
        public IStargateApi StargateApi { get; private set; }
        public ITokenApi TokenApi { get; private set; }
        public ISavedStateApi SavedStateApi { get; private set; }
        public IModelSharingApi ModelSharingApi { get; private set; }
        public ISavedStateSharingApi SavedStateSharingApi { get; private set; }
        public IOrganizationApi OrganizationApi { get; private set; }
        public IDocumentApi DocumentApi { get; private set; }
        public IDomainApi DomainApi { get; private set; }
        public INotificationApi NotificationApi { get; private set; }
        public IModelTransferApi ModelTransferApi { get; private set; }
        public IApiTokenApi ApiTokenApi { get; private set; }
        public IPolicyApi PolicyApi { get; private set; }
        public IOpenIdProviderApi OpenIdProviderApi { get; private set; }
        public ITagApi TagApi { get; private set; }
        public IImageApi ImageApi { get; private set; }
        public IUserSecretsApi UserSecretsApi { get; private set; }
        public IOrganizationSecretsApi OrganizationSecretsApi { get; private set; }
        public IUserCreditMetricsApi UserCreditMetricsApi { get; private set; }
        public IOrganizationCreditMetricsApi OrganizationCreditMetricsApi { get; private set; }
        /// <summary>
        /// Unlike the properties above, these have no setter, so the constructor is the only place
        /// they can be assigned.
        /// </summary>
        public IJobLogApi JobLogsApi { get; }
        public IWebhookApi WebhookApi { get; }
        #endregion

        #region Constructor
        /// <summary>
        /// The platform client constructor
        /// </summary>
        /// <param name="authenticationClient">The authentication client required for performing generic platform calls</param>
        /// <param name="platformClientEnvironment">The environment containing the basic root url for all platform requests</param>
        public PlatformClient(IAuthenticationClient authenticationClient, IPlatformClientEnvironment platformClientEnvironment)
        {
            AuthenticationClient = authenticationClient;
            PlatformClientEnvironment = platformClientEnvironment;

            // PlatformHttpClient reads authenticationClient.ClientId in its constructor, so a null
            // authentication client fails here.
            BaseClient = new PlatformHttpClient(authenticationClient, platformClientEnvironment);

            // Every API built from BaseClient shares one HTTP client, so disposing this
            // PlatformClient affects all of them at once.
            ApiClientApi = new ApiClientApi(BaseClient);
            UserApi = new UserApi(BaseClient);
            ModelApi = new ModelApi(BaseClient);
            BookmarkApi = new BookmarkApi(BaseClient);
            BackendsystemApi = new BackendsystemApi(BaseClient);
            TokenApi = new TokenApi(BaseClient);
            SavedStateApi = new SavedStateApi(BaseClient);
            ModelSharingApi = new ModelSharingApi(BaseClient);
            SavedStateSharingApi = new SavedStateSharingApi(BaseClient);
            OrganizationApi = new OrganizationApi(BaseClient);
            DocumentApi = new DocumentApi(BaseClient);
            DomainApi = new DomainApi(BaseClient);
            NotificationApi = new NotificationApi(BaseClient);
            ModelTransferApi = new ModelTransferApi(BaseClient);
            StargateApi = new StargateApi(BaseClient);
            ApiTokenApi = new ApiTokenApi(BaseClient);
            PolicyApi = new PolicyApi(BaseClient);
            OpenIdProviderApi = new OpenIdProviderApi(BaseClient);
            TagApi = new TagApi(BaseClient);
            ImageApi = new ImageApi(BaseClient);
            UserSecretsApi = new UserSecretsApi(BaseClient);
            OrganizationSecretsApi = new OrganizationSecretsApi(BaseClient);
            UserCreditMetricsApi = new UserCreditMetricsApi(BaseClient);
            OrganizationCreditMetricsApi = new OrganizationCreditMetricsApi(BaseClient);
            JobLogsApi = new JobLogApi(BaseClient);
            // This call reads platformClientEnvironment.Endpoint, so a null environment throws
            // here. WebhookApi bypasses PlatformHttpClient and so gets none of its client-id
            // header, token headers or expiry retry.
            WebhookApi = new WebhookApi(new BaseHttpClient(), platformClientEnvironment.Endpoint);
        }

        #endregion
        
        /// <summary>
        /// Uses a fresh HttpClient rather than BaseClient, so the request carries no client-id or
        /// Authorization header.
        /// </summary>
        public async Task<Bitmap> DownloadImage(string thumbnailUrl)
        {
            // Relative or malformed strings return null without sending any request; for example,
            // "thumbs/a.png" fails the absolute check.
            if (Uri.TryCreate(thumbnailUrl, UriKind.Absolute, out Uri url))
            {
                using (var httpClient = new HttpClient())
                using (var response = await httpClient.GetAsync(thumbnailUrl))
                {
                    // Non-success statuses such as 404 yield null rather than an exception, but
                    // network failures from GetAsync still propagate to the caller.
                    if (response.IsSuccessStatusCode)
                    {
                        using (var stream = await response.Content.ReadAsStreamAsync())
                        using (var source = new Bitmap(stream))
                        {
                            // The copy is needed because a GDI+ Bitmap built from a stream needs
                            // that stream for its whole lifetime, and the stream is disposed when
                            // this block exits. Data that is not an image makes the Bitmap
                            // constructor throw.
                            return new Bitmap(source);
                        }
                    }
                }
            }
            return null;
        }

        public string GetPlatformFrontendUrl()
        {
            // Builds nothing itself; the environment computes the frontend URL.
            return PlatformClientEnvironment?.GetPlatformFrontendUrl();
        }

        /// <summary>
        /// Disposes the Platform Client
        /// </summary>
        public void Dispose()
        {
            // Clear the base client
            BaseClient.Dispose();
        }
    }
    #endregion
}
