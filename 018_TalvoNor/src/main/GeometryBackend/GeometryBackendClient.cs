/*
 * Talks to the geometry backend over HTTP: it builds contexts and then computes, caches, uploads
 * and downloads data through them. A context holds a token, default headers, a base URI and the
 * model data returned by the backend. It is made by GetContext or GetSessionContext. Most
 * operations look up an action by name in that model data and send their request to the action's
 * href, so they need a session-based context. Requests go through three wrappers, from outer to
 * inner: retry on rate limit, then retry on an expired session, then retry on an expired token.
 * Computations that the backend reports as delayed are polled through the cache actions until they
 * are ready or the time budget runs out.
 */
using System;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using ElviDex.SDK.Client;
using ElviDex.SDK.GeometryBackend.Client;
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.GeometryBackend.DTO.Request;
using ElviDex.SDK.GeometryBackend.DTO.Response;
using ElviDex.SDK.PlatformBackend;
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.SDK.Util;
using System.IO;
using ModelFileTypeEnum = ElviDex.SDK.GeometryBackend.DTO.ModelFileTypeEnum;
using ModelStatusEnum = ElviDex.SDK.GeometryBackend.DTO.ModelStatusEnum;

namespace ElviDex.SDK.GeometryBackend
{
    /// <summary>
    /// Default implementation of a geometry backend API client
    /// </summary>
    public class GeometryBackendClient: GeometryBackendClientBase, IGeometryBackendClient, IDisposable
    {
        
        /// <summary>
        /// Create a new GeometryBackendClient Object
        /// </summary>
        public GeometryBackendClient()
        {
        }
        
        /// <summary>
        /// Create a new GeometryBackendClient Object with SDTF util
        /// </summary>
        public GeometryBackendClient(IGeometryBackendSdtfUtil geometryBackendSdtfUtil)
        {
            // Without this util, UploadSdtfAsset throws because the property stays null; the
            // parameterless constructor leaves it null.
            GeometryBackendSdtfUtil = geometryBackendSdtfUtil;
        }
        
        #region Private properties
        
        /// <summary>
        /// Filled only by the constructor that takes it; UploadSdtfAsset checks it for null before
        /// passing the call on.
        /// </summary>
        private IGeometryBackendSdtfUtil GeometryBackendSdtfUtil { get; set; }

        /// <summary>
        /// Shared by all instances; with NullValueHandling.Ignore, null members are left out when
        /// AdvancedValue parameters are serialized to JSON strings.
        /// </summary>
        private static JsonSerializerSettings JsonSerializerSettings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
        };

        /// <summary>
        /// Sent as the X-ElviDex-Client header by the context factories that have no platform
        /// client; the platform-based factories send the platform client's ClientId instead.
        /// </summary>
        private string defaultClientId => "YOUR-CLIENT-ID";

        #endregion
        
        #region Public methods

        /// <inheritdoc cref="IGeometryBackendClient.CloseSessionContext"/>
        public async Task CloseSessionContext(IGeometryBackendContext context)
        {
            // The presence of a "close" action is what marks a context as session-based here;
            // contexts built from a plain model GET may lack it.
            var actionClose = GetActionByName(context.ModelData, "close");
            if (actionClose == null)
            {
                throw new GeometryBackendError("Can not close a context which is not session-based");
            }
            // The result is discarded; only failures matter, and they surface as exceptions after
            // one token-refresh retry.
            var _ = await GenericGeometryBackendRequestRetryOnTokenExpired<GeometryBackendResultDto, EmptyGeometryBackendRequestDto>(
                context,
                actionClose.Href,
                RequestType.POST
            );
        }

        /// <inheritdoc cref="IGeometryBackendClient.ComputeExport(IGeometryBackendContext, string, IEnumerable{IParameterData}, int)"/>
        public async Task<IComputationResult> ComputeExport(IGeometryBackendContext context, string exportId, IEnumerable<IParameterData> parameterValues, int maxWaitMsecs = 0)
        {
            // Duplicate parameter ids throw here, before any request is sent.
            var bodyDict = ConvertParameterData(parameterValues);
            return await ComputeExport(context, exportId, bodyDict, maxWaitMsecs);
        }
        
        /// <inheritdoc cref="IGeometryBackendClient.ComputeExport(IGeometryBackendContext, string, IDictionary{string, string}, int)"/>        
        public async Task<IComputationResult> ComputeExport(IGeometryBackendContext context, string exportId, IDictionary<string, string> bodyDict, int maxWaitMsecs = 0)
        {

            // A non-positive maxWaitMsecs sends a null wait value, so the request carries no wait
            // time for the backend.
            var body = new HttpTransmittableJson<RequestExportDto>(new RequestExportDto(
                bodyDict,
                exportId,
                maxWaitMsecs <= 0 ? null : maxWaitMsecs
            ));

            // The export action href comes from the model data the context received when it was
            // created or last refreshed.
            var actionExport = GetActionByName(context.ModelData, "export");
            if ( actionExport == null )
                throw new GeometryBackendError("Action \"export\" not found, please use a session-based context.");
            // stampStart measures the whole wait budget across the first request, the sleep and
            // the later cache polling.
            var stampStart = DateTime.UtcNow;
            // With maxWaitMsecs 0, waitUntil is already in the past by the time a rate-limit error
            // is caught, so the rate-limit wrapper rethrows at once instead of retrying.
            var waitUntil = DateTimeOffset.UtcNow + TimeSpan.FromMilliseconds(maxWaitMsecs);


            // The PUT may be retried on rate limiting while waitUntil lies in the future, and once
            // after a token or session refresh.
            IComputationResult computationResult = new ExportResult(await GenericGeometryBackendRequestRetryOnRateLimit<GeometryBackendResultDto, RequestExportDto>(
                context,
                actionExport.Href,
                RequestType.PUT,
                body,
                waitUntil
            ));
                        
            // Example: maxWaitMsecs 10000 and a request taking 300 ms gives elapsed 300 and
            // remaining 9700.
            var elapsed = (int)(DateTime.UtcNow - stampStart).TotalMilliseconds;
            var remaining = maxWaitMsecs - elapsed;
            // Returns the first result as is when it failed, when its Delay is negative (the
            // backend reports no delay), or when the budget is already used up.
            if (computationResult.HasFailed
                || computationResult.Delay < 0
                || remaining < 0
            )
                return computationResult;

            // Waits the backend's suggested Delay, capped by the budget left; example: Delay 2000
            // with remaining 9700 sleeps 2000 ms. This blocks the thread rather than awaiting.
            System.Threading.Thread.Sleep(Math.Min(computationResult.Delay, remaining));

            // The budget is measured again after the sleep, so the polling below gets only the
            // time that is really left, e.g. about 7700 ms.
            elapsed = (int)(DateTime.UtcNow - stampStart).TotalMilliseconds;
            remaining = maxWaitMsecs - elapsed;
            // Polling goes through the export-cache action (and the cache action if outputs are
            // present) and returns the last polled result.
            return await WaitForCachedExport(context, computationResult, remaining);

        }

        /// <inheritdoc cref="IGeometryBackendClient.ComputeExports(IGeometryBackendContext, IEnumerable{string}, IEnumerable{string}, IEnumerable{IParameterData}, int)"/>
        public async Task<IComputationResult> ComputeExports(IGeometryBackendContext context, IEnumerable<string> exportIds, IEnumerable<string> outputIds, IEnumerable<IParameterData> parameterValues, int maxWaitMsecs = 0)
        {
            // Same as the single-export overload, except that the body lists several export ids
            // together with output ids.
            var bodyDict = ConvertParameterData(parameterValues);
            return await ComputeExports(context, exportIds, outputIds, bodyDict, maxWaitMsecs);
        }
        
        /// <inheritdoc cref="IGeometryBackendClient.ComputeExports(IGeometryBackendContext, IEnumerable{string}, IEnumerable{string}, IDictionary{string, string}, int)"/>
        public async Task<IComputationResult> ComputeExports(IGeometryBackendContext context, IEnumerable<string> exportIds, IEnumerable<string> outputIds, IDictionary<string, string> bodyDict, int maxWaitMsecs = 0)
        {

            // Both id lists go into one request, so exports and outputs are computed by a single
            // PUT to the export action.
            var body = new HttpTransmittableJson<RequestExportsAndOutputsDto>(new RequestExportsAndOutputsDto(
                bodyDict,
                exportIds,
                outputIds,
                maxWaitMsecs <= 0 ? null : maxWaitMsecs
            ));

            var actionExport = GetActionByName(context.ModelData, "export");
            if ( actionExport == null )
                throw new GeometryBackendError("Action \"export\" not found, please use a session-based context.");
            var stampStart = DateTime.UtcNow;
            var waitUntil = DateTimeOffset.UtcNow + TimeSpan.FromMilliseconds(maxWaitMsecs);

            // The rate-limit wrapper gets the same waitUntil, so a Retry-After longer than the
            // time left makes the rate-limit error propagate.
            IComputationResult computationResult = new ExportResult(await GenericGeometryBackendRequestRetryOnRateLimit<GeometryBackendResultDto, RequestExportsAndOutputsDto>(
                context,
                actionExport.Href,
                RequestType.PUT,
                body,
                waitUntil
            ));

            var elapsed = (int)(DateTime.UtcNow - stampStart).TotalMilliseconds;
            var remaining = maxWaitMsecs - elapsed;
            // Same early-return rule as ComputeExport: failed, negative Delay or no budget left.
            if (computationResult.HasFailed
                || computationResult.Delay < 0
                || remaining < 0
            )
                return computationResult;

            System.Threading.Thread.Sleep(Math.Min(computationResult.Delay, remaining));

            elapsed = (int)(DateTime.UtcNow - stampStart).TotalMilliseconds;
            remaining = maxWaitMsecs - elapsed;
            // WaitForCachedExport polls exports and outputs separately; when both are present, the
            // returned result is the outputs result from the last round.
            return await WaitForCachedExport(context, computationResult, remaining);
        }







        /// <inheritdoc cref="IGeometryBackendClient.ValidateParameterValues(IGeometryBackendContext, IEnumerable{IParameterData})"/>
        public async Task ValidateParameterValues(IGeometryBackendContext context, IEnumerable<IParameterData> parameterValues)
        {
            // Converts typed parameter data into the id-to-string map the backend expects, then
            // shares the dictionary overload.
            var bodyDict = ConvertParameterData(parameterValues);
            await ValidateParameterValues(context, bodyDict);
        }
        
        /// <inheritdoc cref="IGeometryBackendClient.ValidateParameterValues(IGeometryBackendContext, IDictionary{string, string})"/>
        public async Task ValidateParameterValues(IGeometryBackendContext context, IDictionary<string, string> bodyDict)
        {
            // Validation reuses the "cache" action, so the parameter map is PUT to the same href
            // that output polling uses.
            var actionCache = GetActionByName(context.ModelData, "cache");
            if ( actionCache == null)
                throw new GeometryBackendError("Action \"cache\" not found, please use a session-based context.");

            var body = new HttpTransmittableJson<IDictionary<string, string>>(bodyDict);
            
            // The response body is discarded; an invalid value shows up only as a thrown error
            // from the request chain.
            var _ = await GenericGeometryBackendRequestRetryOnTokenOrSessionExpired<GeometryBackendResultDto, IDictionary<string, string>>(
                context,
                actionCache.Href,
                RequestType.PUT,
                body
            );
        }
        
        /// <inheritdoc cref="IGeometryBackendClient.ComputeOutputs(IGeometryBackendContext, IEnumerable{IParameterData}, int)"/>
        public async Task<IComputationResult> ComputeOutputs(IGeometryBackendContext context, IEnumerable<IParameterData> parameterValues, int maxWaitMsecs = 0)
        {          
            // Throws ArgumentException on duplicate ids or on a parameter with no string, asset or
            // advanced value.
            var bodyDict = ConvertParameterData(parameterValues);
            return await ComputeOutputs(context, bodyDict, maxWaitMsecs);
        }

        /// <inheritdoc cref="IGeometryBackendClient.ComputeOutputs(IGeometryBackendContext, IDictionary{string, string}, int)"/>
        public async Task<IComputationResult> ComputeOutputs(IGeometryBackendContext context, IDictionary<string, string> bodyDict, int maxWaitMsecs = 0)
        {
            // The plain parameter map is the whole body; outputs do not need an id list the way
            // exports do.
            var body = new HttpTransmittableJson<IDictionary<string,string>>(bodyDict);

            // "customize" is the action that starts output computation; contexts without it are
            // rejected before any timing starts.
            var actionCustomize = GetActionByName(context.ModelData, "customize");
            if ( actionCustomize == null )
                throw new GeometryBackendError("Action \"customize\" not found, please use a session-based context.");
            var stampStart = DateTime.UtcNow;
            var waitUntil = DateTimeOffset.UtcNow + TimeSpan.FromMilliseconds(maxWaitMsecs);


            // Wrapped as ComputationResult, not ExportResult, so HasFailed and Delay are read from
            // the outputs of the response.
            IComputationResult computationResult = new ComputationResult(await GenericGeometryBackendRequestRetryOnRateLimit<GeometryBackendResultDto, IDictionary<string, string>>(
                context,
                actionCustomize.Href,
                RequestType.PUT,
                body,
                waitUntil
            ));

            var elapsed = (int)(DateTime.UtcNow - stampStart).TotalMilliseconds;
            var remaining = maxWaitMsecs - elapsed;
            // Same cut-off rule as the export paths; a result with negative Delay is treated as
            // final.
            if (computationResult.HasFailed
                || computationResult.Delay < 0
                || remaining < 0
            )
                return computationResult;

            System.Threading.Thread.Sleep(Math.Min(computationResult.Delay, remaining));

            elapsed = (int)(DateTime.UtcNow - stampStart).TotalMilliseconds;
            remaining = maxWaitMsecs - elapsed;
            // WaitForCachedOutputs sends the version of every output, not only the delayed ones,
            // on each poll.
            return await WaitForCachedOutputs(context, computationResult, remaining);
        }




        /// <inheritdoc cref="IGeometryBackendClient.ConvertParameterData"/>
        public IDictionary<string, string> ConvertParameterData(IEnumerable<IParameterData> parameterValues)
        {
            // Maps parameter id to its string form; parameters converted to null are left out of
            // the map.
            var result = new Dictionary<string, string>();

            foreach (var parameterData in parameterValues)
            {
                // An id seen twice throws, even when the second value is identical.
                if (result.ContainsKey(parameterData.Id))
                    throw new ArgumentException($"Duplicate parameter data for parameter id {parameterData.Id}.");

                // Uses the private single-item overload: StringValue wins over AssetId, which wins
                // over AdvancedValue.
                var value = ConvertParameterData(parameterData);
                if (value != null)
                    result.Add(parameterData.Id, value);
            }

            return result;
        }

        /// <inheritdoc cref="IGeometryBackendClient.CreateAndUploadModel(IPlatformClient, ModelCreateDto, string, bool, Action{int, string})"/>
        public async Task<IGeometryBackendContext> CreateAndUploadModel(IPlatformClient client, ModelCreateDto dto, string filePath, bool publish, Action<int, string>? progress = null)
        {
            // The file is not opened until the extension has been checked, so an unsupported type
            // fails before any I/O or platform call.
            var info = new FileInfo(filePath);
            // Strips the leading dot; the check that follows is case-sensitive, so "model.GH" is
            // rejected.
            var ext = info.Extension.StartsWith(".") ? info.Extension.Substring(1) : info.Extension;
            if ( ext != "ghx" && ext != "gh" )
                throw new ArgumentException("Unsupported file type");
            // "ghx" maps to the XML Grasshopper type and "gh" to the binary one; this value is
            // later cast to the geometry backend enum for the upload check.
            dto.FileType = ext == "ghx" ? PlatformBackend.DTO.ModelFileTypeEnum.GrasshopperXml : PlatformBackend.DTO.ModelFileTypeEnum.GrasshopperBinary;
            // Keeps a filename the caller set and only fills it in from the path when empty.
            if (string.IsNullOrEmpty(dto.Filename))
                dto.Filename = info.Name;
            // The stream stays open for the whole create, upload and model-checking sequence and
            // is disposed after it.
            using (var stream = new FileStream(filePath, FileMode.Open))
                return await CreateAndUploadModel(client, dto, stream, publish, progress);
        }

        /// <inheritdoc cref="IGeometryBackendClient.CreateAndUploadModel(IPlatformClient, ModelCreateDto, Stream, bool, Action{int, string})"/>
        public async Task<IGeometryBackendContext> CreateAndUploadModel(
            IPlatformClient client,
            ModelCreateDto dto,
            Stream stream,
            bool publish,
            Action<int, string>? progress = null
        )
        {
            // create model on platform
            progress?.Invoke(15, "Creating model on platform...");
            // Creates the platform model first; its id is needed to request a token for the new
            // geometry backend model.
            var modelResponse = await client.ModelApi.Create(dto);
            var platformModel = modelResponse.Data;
            // Asks for view, export, owner and analytics scopes; the owner scope is what brings
            // the upload URL and the configured file type into the model data that UploadModel
            // checks.
            var tempContext = await GetContext(
                platformModel.Id,
                client,
                new List<ModelTokenScopeEnum>
                {
                    ModelTokenScopeEnum.GroupView,
                    ModelTokenScopeEnum.GroupExport,
                    ModelTokenScopeEnum.GroupOwner,
                    ModelTokenScopeEnum.GroupAnalytics
                }
            );

            // upload model
            progress?.Invoke(20, "Uploading model to geometry backend...");
            // Casts the platform file type to the geometry backend enum by underlying value;
            // UploadModel throws if it differs from the model's configured type.
            if (!await UploadModel(tempContext, stream, (ModelFileTypeEnum)dto.FileType))
                throw new GeometryBackendError("Model upload failed");

            // wait for model checking, returns new context with valid token asssigned to the model
            return await WaitForModelChecking(tempContext, publish, progress);
        }
        #endregion

        #region Context creation
        #region Token only V1 API
        /// <inheritdoc cref="IGeometryBackendClient.CreateLowLevelApi(string, string)"/>
        public IGeometryBackendClientResources CreateLowLevelApi(string modelViewUrl, string token)
        {
            // Builds the low-level resource client straight from a URL and token, with no model
            // request.
            return new GeometryBackendClientResources(modelViewUrl, token);
        }
        #endregion

        #region Token only V2 API
        /// <inheritdoc cref="IGeometryBackendClient.CreateLowLevelApi(IGeometryBackendContext)"/>
        public IGeometryBackendClientResources CreateLowLevelApi(IGeometryBackendContext context)
        {
            // Uses the context's V1 base URI, unlike the rest of this class, which builds V2 URIs.
            return new GeometryBackendClientResources(context.BaseRequestUriV1, context.Token);
        }
        #endregion

        #region Context from platform
        /// <inheritdoc cref="IGeometryBackendClient.GetContext(string, IPlatformClient?, IEnumerable{ModelTokenScopeEnum}, int?, ModelPublicDto?)"/>
        public async Task<IGeometryBackendContext> GetContext(
            string platformModelId,
            IPlatformClient? platformClient,
            IEnumerable<ModelTokenScopeEnum> scopes,
            int? lifetime = null,
            ModelPublicDto? modelDto = null)
        {
            // platformClient is dereferenced without a check, so a null client throws here.
            var tokenDto = await platformClient!.TokenApi.Create(platformModelId, scopes, lifetime);
            var token = tokenDto.Data.AccessToken;
            // The model view URL from the token response is turned into the V2 base for all later
            // requests on this context.
            var modelViewUri = GetV2BaseUri(tokenDto.Data.ModelViewUrl);
            var geometryBackendModelId = tokenDto.Data.GeometryBackendId;

            // These headers become the context's DefaultRequestHeaders and are sent again on every
            // wrapped request.
            var requestHeaders = new HttpHeadersType();
            requestHeaders.Add("X-ElviDex-Client", platformClient.ClientId, HttpHeaderTypeEnum.Request);

            // A plain GET of the model with no retry wrapper; its result becomes the context's
            // ModelData, whose actions drive later calls.
            var modelResponse = await GenericGeometryBackendRequest<GeometryBackendResultDto, EmptyGeometryBackendRequestDto>(
                modelViewUri + "/model/" + geometryBackendModelId,
                RequestType.GET,
                token,
                requestHeaders
            );

            // The scopes are converted to the geometry backend enum; unmatched values become
            // Unknown.
            return new GeometryBackendContext(
                platformClient: platformClient,
                geometryBackendClient: this,
                token: token,
                ticket: null,
                platformModelId: platformModelId,
                geometryBackendModelId: geometryBackendModelId,
                scopes: ConvertScopes(scopes),
                baseRequestUri: modelViewUri,
                resultDto: modelResponse,
                defaultRequestHeaders: requestHeaders,
                modelDto: modelDto
            );
        }
        #endregion

        #region Context without S2S
        /// <inheritdoc cref="IGeometryBackendClient.GetContext(string, string, IEnumerable{TokenScopeEnum}?, IGeometryBackendTokenGenerator)"/>
        public async Task<IGeometryBackendContext> GetContext(
            string geometryBackendModelId,
            string modelViewUrl,
            IEnumerable<TokenScopeEnum> scopes,
            IGeometryBackendTokenGenerator tokenCreator
        )
        {
            // The token comes from the caller's generator rather than the platform, so this path
            // needs no platform client.
            var token = await tokenCreator.CreateToken(geometryBackendModelId, scopes);
            var modelViewUri = GetV2BaseUri(modelViewUrl);

            var requestHeaders = new HttpHeadersType();
            // Without a platform client, the constant default client id is used as the client
            // header.
            requestHeaders.Add("X-ElviDex-Client", defaultClientId, HttpHeaderTypeEnum.Request);

            var modelResponse = await GenericGeometryBackendRequest<GeometryBackendResultDto, EmptyGeometryBackendRequestDto>(
                modelViewUri + "/model/" + geometryBackendModelId,
                RequestType.GET,
                token,
                requestHeaders
            );

            // The generator is stored on the context along with the token.
            return new GeometryBackendContext(
                platformClient: null,
                geometryBackendClient: this,
                tokenCreator: tokenCreator,
                token: token,
                ticket: null,
                platformModelId: null,
                geometryBackendModelId: geometryBackendModelId,
                scopes: scopes,
                baseRequestUri: modelViewUri,
                resultDto: modelResponse,
                defaultRequestHeaders: requestHeaders
            );
        }
        #endregion
        #endregion

        #region Model
        /// <inheritdoc cref="IGeometryBackendClient.GetModel"/>
        public Task<GeometryBackendResultDto?> GetModel(IGeometryBackendContext context)
        {
            // Only the model id is checked; the base URI and token are taken from the context as
            // they are.
            if (context.GeometryBackendModelId == null)
            {
                throw new ArgumentException("The given context does not contain a geometry backend model id");
            }

            // Returns the task straight away; a token-expiry error is retried once after
            // refreshing the token.
            return GenericGeometryBackendRequestRetryOnTokenExpired<GeometryBackendResultDto, EmptyGeometryBackendRequestDto>(
                context,
                $"{context.BaseRequestUri}/model/{context.GeometryBackendModelId}",
                RequestType.GET
            );
        }
        #endregion

        #region Other
        
        /// <inheritdoc cref="IGeometryBackendClient.GetPlatformUserId"/>
        public string? GetPlatformUserId(string token)
        {
            // Reads one claim from the token payload without checking the signature.
            return GetTokenClaim<string>(token, "sd_user_id");
        }
        #endregion

        #region Get a session context
        /// <inheritdoc cref="IGeometryBackendClient.GetSessionContext(string, IPlatformClient, IEnumerable{ModelTokenScopeEnum}?, int?)"/>
        public Task<IGeometryBackendContext> GetSessionContext(
            string idOrSlug,
            IPlatformClient platformClient,
            IEnumerable<ModelTokenScopeEnum>? scopes = null,
            int? lifetime = null)
        {
            // Forwards with tryGetOwnerScope false, so only the requested scopes (or view by
            // default) are used.
            return GetSessionContext(idOrSlug, platformClient, scopes, false, lifetime);
        }

        /// <inheritdoc cref="IGeometryBackendClient.GetSessionContext(string, IPlatformClient, IEnumerable{ModelTokenScopeEnum}?, bool, int?)"/>
        public async Task<IGeometryBackendContext> GetSessionContext(
            string idOrSlug,
            IPlatformClient platformClient,
            IEnumerable<ModelTokenScopeEnum>? scopes,
            bool tryGetOwnerScope,
            int? lifetime = null
        )
        {
            // A null scope list defaults to view only; ToList copies it, so scopes added below do
            // not change the caller's collection.
            var scopesList = scopes != null ? scopes.ToList() : new List<ModelTokenScopeEnum> { ModelTokenScopeEnum.GroupView };

            // create embedable fields for token creation
            var embedFields = new List<ModelGetEmbeddableFields>()
            {
                ModelGetEmbeddableFields.Backend_System,
            };
            // strict token request, only request strictly needed token scopes
            if ( !scopesList.Contains(ModelTokenScopeEnum.GroupAnalytics) ) {
                // Picks exactly one token field to embed, the broadest requested: owner before
                // export before view. With analytics requested, none is embedded and the token
                // comes from the TokenApi call below if the model carries none.
                if ( scopesList.Contains(ModelTokenScopeEnum.GroupOwner) )
                    embedFields.Add(ModelGetEmbeddableFields.Token_Owner);
                else if ( scopesList.Contains(ModelTokenScopeEnum.GroupExport) )
                    embedFields.Add(ModelGetEmbeddableFields.Token_Export);
                else if ( scopesList.Contains(ModelTokenScopeEnum.GroupView) )
                {
                    // With tryGetOwnerScope, asks for the owner-fallback token field instead of a
                    // plain view token.
                    if ( tryGetOwnerScope )
                        embedFields.Add(ModelGetEmbeddableFields.Token_Owner_Fallback);
                    else
                        embedFields.Add(ModelGetEmbeddableFields.Token_View);
                }
            }

            // Backend_System is always embedded because its ModelViewUrl is needed for the base
            // URI below.
            var platformModel = (await platformClient.ModelApi.Get<ModelDto>(idOrSlug, embedFields.ToArray())).Data;
            string? token = platformModel.AccessToken;
            // When no token came back, a token is created explicitly, with GroupOwner added if
            // owner was allowed by the flag and the model permissions. When a token was embedded
            // through the owner fallback and owner permission exists, GroupOwner is only added to
            // the scopes recorded on the context.
            if ( token == null ) {
                if ( tryGetOwnerScope 
                    && !scopesList.Contains(ModelTokenScopeEnum.GroupOwner) 
                    && platformModel.Permissions.Contains(PermissionModelEnum.GetTokenScopeGroupOwner)
                )
                    scopesList.Add(ModelTokenScopeEnum.GroupOwner);
                // The token is requested with the adjusted scope list and lifetime, keyed by the
                // same id or slug used to fetch the model.
                token = (await platformClient.TokenApi.Create(idOrSlug, scopesList, lifetime)).Data.AccessToken;
            }
            else if ( embedFields.Contains(ModelGetEmbeddableFields.Token_Owner_Fallback) 
                    && platformModel.Permissions.Contains(PermissionModelEnum.GetTokenScopeGroupOwner)
            )
                scopesList.Add(ModelTokenScopeEnum.GroupOwner);

            // The backend URL is read from the embedded backend system rather than from a token
            // response as in GetContext.
            var modelViewUri = GetV2BaseUri(platformModel.BackendSystem.ModelViewUrl);
            var geometryBackendModelId = platformModel.GeometryBackendId;

            var requestHeaders = new HttpHeadersType();
            requestHeaders.Add("X-ElviDex-Client", platformClient.ClientId, HttpHeaderTypeEnum.Request);

            // POST to the session endpoint opens a session; the returned model data carries the
            // session actions such as close, export and cache.
            var modelResponse = await GenericGeometryBackendRequest<GeometryBackendResultDto, EmptyGeometryBackendRequestDto>(
                $"{modelViewUri}/model/{geometryBackendModelId}/session",
                RequestType.POST,
                token,
                requestHeaders
            );
            
            // The platform model is stored as the context's model DTO, so its fields stay
            // reachable later.
            return new GeometryBackendContext(
                platformClient: platformClient,
                geometryBackendClient: this,
                token: token,
                ticket: null,
                platformModelId: platformModel.Id,
                geometryBackendModelId: geometryBackendModelId,
                scopes: ConvertScopes(scopesList),
                baseRequestUri: modelViewUri,
                resultDto: modelResponse,
                defaultRequestHeaders: requestHeaders,
                modelDto: platformModel
            );
        }

        /// <inheritdoc cref="IGeometryBackendClient.GetSessionContext(string, string, IEnumerable{TokenScopeEnum}?, string, IGeometryBackendTokenGenerator)"/>
        public async Task<IGeometryBackendContext> GetSessionContext(
            string backendTicket,
            string modelViewUrl,
            IEnumerable<TokenScopeEnum>? scopes = null,
            string? geometryModelId = null,
            IGeometryBackendTokenGenerator? tokenCreator = null
        )
        {
            // The token stays null unless both a generator and a model id are supplied; the ticket
            // request below is then sent without a token.
            string? token = null;
            if ( tokenCreator != null 
                 && geometryModelId != null
            )
            {
                token = await tokenCreator.CreateToken(geometryModelId, scopes);
            }
            var modelViewUri = GetV2BaseUri(modelViewUrl);

            var requestHeaders = new HttpHeadersType();
            requestHeaders.Add("X-ElviDex-Client", defaultClientId, HttpHeaderTypeEnum.Request);

            // The ticket endpoint opens the session; the ticket is stored on the context so
            // RefreshSession can post it again.
            GeometryBackendResultDto modelResponse = await GenericGeometryBackendRequest<GeometryBackendResultDto, EmptyGeometryBackendRequestDto>(
                $"{modelViewUri}/ticket/{backendTicket}",
                RequestType.POST,
                token,
                requestHeaders
            );

            return new GeometryBackendContext(
                platformClient: null,
                geometryBackendClient: this,
                tokenCreator: tokenCreator,
                token: token,
                ticket: backendTicket,
                platformModelId: token,
                geometryBackendModelId: geometryModelId,
                scopes: scopes,
                baseRequestUri: modelViewUri,
                resultDto: modelResponse,
                defaultRequestHeaders: requestHeaders
            );
        }
        
        /// <inheritdoc cref="IGeometryBackendClient.GetSessionContext(string, string, IGeometryBackendTokenGenerator, IEnumerable{TokenScopeEnum}?)"/>
        public async Task<IGeometryBackendContext> GetSessionContext(
            string geometryModelId,
            string modelViewUrl,
            IGeometryBackendTokenGenerator tokenCreator,
            IEnumerable<TokenScopeEnum>? scopes = null
        )
        {
            // Defaults to view scope when none are given; the same list is used for the token and
            // stored on the context.
            scopes = scopes != null ? scopes.ToList() : new List<TokenScopeEnum> { TokenScopeEnum.GroupView };

            var token = await tokenCreator.CreateToken(geometryModelId, scopes);
            var modelViewUri = GetV2BaseUri(modelViewUrl);

            var requestHeaders = new HttpHeadersType();
            requestHeaders.Add("X-ElviDex-Client", defaultClientId, HttpHeaderTypeEnum.Request);

            // Opens a session directly on the geometry model with a generated token, with no
            // platform or ticket involved.
            var modelResponse = await GenericGeometryBackendRequest<GeometryBackendResultDto, EmptyGeometryBackendRequestDto>(
                $"{modelViewUri}/model/{geometryModelId}/session",
                RequestType.POST,
                token,
                requestHeaders
            );
            
            return new GeometryBackendContext(
                platformClient: null,
                geometryBackendClient: this,
                tokenCreator: tokenCreator,
                token: token,
                ticket: null,
                platformModelId: null,
                geometryBackendModelId: geometryModelId,
                scopes: scopes,
                baseRequestUri: modelViewUri,
                resultDto: modelResponse,
                defaultRequestHeaders: requestHeaders
            );
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Get the action with the given name from a geometry backend result, if any
        /// </summary>
        public GeometryBackendActionDto? GetActionByName(GeometryBackendResultDto result, string actionName)
        {
            // Model data without an action list yields null, which callers turn into "use a
            // session-based context" errors.
            if (result.Actions == null)
                return null;

            // Returns the first action with an exact, case-sensitive name match.
            return result.Actions.FirstOrDefault(action => action.Name == actionName);
        }

        /// <inheritdoc cref="IGeometryBackendClient.GetSessionId"/>
        public string? GetSessionId(GeometryBackendResultDto result)
        {
            // The session id is taken from the close action's href, so contexts without that
            // action report no session id.
            var actionClose = GetActionByName(result, "close");

            if (actionClose == null)
                return null;

            var split = actionClose.Href.Split('/');

            // Takes the second-to-last path segment; for example, an href ending in
            // "/session/abc/close" yields "abc".
            return split[split.Length - 2];
        }

        /// <summary>
        /// Decodes the token payload as JSON and returns the named claim converted to T; the
        /// signature is not checked.
        /// </summary>
        public T? GetTokenClaim<T>(
            string token,
            string claim
        )
        {
            // extract and decode token payload
            var payload64 = token.Split('.')[1].Replace('-', '+').Replace('_', '/');
            // Base64url drops padding; example: a 10-character payload gives (4 - 2) % 4 = 2, so
            // "==" is added, and a 12-character one gives 0.
            var padding = (4 - payload64.Length % 4) % 4;
            for (var i = 0; i < padding; ++i)
                payload64 += "=";
            // Decoding succeeds only after the character swap and padding above make the text
            // standard Base64.
            var payloadBytes = Convert.FromBase64String(payload64);

            // parse token payload
            var payload = JsonConvert.DeserializeObject<JObject>(Encoding.UTF8.GetString(payloadBytes));

            // The claim is read by name from the parsed object and converted with Value<T>.
            return payload[claim].Value<T>();
        }

        /// <inheritdoc cref="IGeometryBackendClient.ListFiles"/>
        public async Task<GeometryBackendResultDto> ListFiles(IGeometryBackendContext context, string paramId)
        {
            // An empty session id means the context has no close action, so session-scoped URLs
            // cannot be built.
            if (String.IsNullOrEmpty(context.SessionId))
            {
                throw new GeometryBackendError("Please use a session-based context for listing file assets.");
            }

            // paramId is placed into the path as given, without escaping.
            var url = $"{context.BaseRequestUri}/session/{context.SessionId}/file/{paramId}/list";
            // Passes a null waitUntil, so a rate-limit error is rethrown without waiting; backoff
            // 1 is the starting value.
            return (await GenericGeometryBackendRequestRetryOnRateLimit<GeometryBackendResultDto, EmptyGeometryBackendRequestDto>(
                context,
                url,
                RequestType.GET,
                null,
                null,
                1
            ))!;
        }

        /// <inheritdoc cref="IGeometryBackendClient.ListSdtf"/>
        public async Task<GeometryBackendResultDto> ListSdtf(IGeometryBackendContext context, string nameSpace) {
            // Same session requirement as ListFiles, for sdTF assets.
            if (String.IsNullOrEmpty(context.SessionId))
            {
                throw new GeometryBackendError("Please use a session-based context for listing sdTF assets.");
            }

            var url = $"{context.BaseRequestUri}/session/{context.SessionId}/sdtf/{nameSpace}/list";
            // As with ListFiles, no rate-limit retry takes place because no deadline is given.
            return (await GenericGeometryBackendRequestRetryOnRateLimit<GeometryBackendResultDto, EmptyGeometryBackendRequestDto>(
                context,
                url,
                RequestType.GET,
                null,
                null,
                1
            ))!;
        }

        /// <inheritdoc cref="IGeometryBackendClient.RefreshSession"/>
        public Task<GeometryBackendResultDto?> RefreshSession(IGeometryBackendContext context)
        {
            // A context created from a ticket renews by posting the ticket again; others reopen a
            // session on the model id.
            if ( !string.IsNullOrEmpty(context.Ticket) )
                return GenericGeometryBackendRequestRetryOnTokenExpired<GeometryBackendResultDto, EmptyGeometryBackendRequestDto>(
                    context,
                    $"{context.BaseRequestUri}/ticket/{context.Ticket}",
                    RequestType.POST
                );
            else
                return GenericGeometryBackendRequestRetryOnTokenExpired<GeometryBackendResultDto, EmptyGeometryBackendRequestDto>(
                    context,
                    $"{context.BaseRequestUri}/model/{context.GeometryBackendModelId}/session",
                    RequestType.POST
                );
        }

        /// <inheritdoc cref="IGeometryBackendClient.SaveParameterDefaultValues(IGeometryBackendContext, IEnumerable{IParameterData})"/>
        public async Task SaveParameterDefaultValues(IGeometryBackendContext context, IEnumerable<IParameterData> parameterValues)
        {
            var bodyDict = ConvertParameterData(parameterValues);
            await SaveParameterDefaultValues(context, bodyDict);
        }
        
        /// <inheritdoc cref="IGeometryBackendClient.SaveParameterDefaultValues(IGeometryBackendContext, IDictionary{string, string})"/>
        public async Task SaveParameterDefaultValues(IGeometryBackendContext context, IDictionary<string, string> bodyDict)
        {
            // An empty map returns before the action lookup, so it succeeds even on contexts
            // without the defaultparam action.
            if (bodyDict.Count == 0)
                return;

            var body = new HttpTransmittableJson<IDictionary<string, string>>(bodyDict);

            // "defaultparam" is only present when the token has permission to change default
            // values, as the error text says.
            var action = GetActionByName(context.ModelData, "defaultparam");
            if (action == null)
            {
                throw new GeometryBackendError(
                    "Action \"defaultparam\" not found, please use a session-based context and make sure to have permission for updating parameter default values.");
            }

            // PATCH without a deadline, so rate limiting is not retried; the response is
            // discarded.
            await GenericGeometryBackendRequestRetryOnRateLimit<EmptyGeometryBackendRequestDto, IDictionary<string, string>>(
                context,
                action.Href,
                RequestType.PATCH,
                body,
                null,
                1
            );
        }
        #endregion

        #region File/Model downloads ---------------------------------------------
        /// <inheritdoc cref="IGeometryBackendClient.DownloadFile"/>
        public async Task<Stream> DownloadFile(IGeometryBackendContext context, string paramId, string fileId)
        {
            // Returns only the body stream; use the Ex variant to see status and headers.
            var response = await DownloadFileEx(context, paramId, fileId);
            return await response.AsStream();
        }
        
        /// <inheritdoc cref="IGeometryBackendClient.DownloadFileEx"/>
        public async Task<IHttpResponse> DownloadFileEx(IGeometryBackendContext context, string paramId, string fileId)
        {
            // The token is always attached here because the URL is built from the context's own
            // base URI.
            var requestHeaders = new HttpHeadersType();
            requestHeaders.Add("Authorization", $"Bearer {context.Token}", HttpHeaderTypeEnum.Request);

            // Bypasses the retry wrappers, so an expired token or session is not renewed on
            // downloads.
            var response = await ApiRequest<EmptyGeometryBackendRequestDto>(
                $"{context.BaseRequestUri}/session/{context.SessionId}/file/{paramId}/{fileId}",
                RequestType.GET,
                requestHeaders
            );

            // Error responses are checked before the response is returned.
            await response.ThrowGenericClientAndServerErrors<GeometryBackendClientError, GeometryBackendServerError, GeometryBackendErrorResponseDto>();

            return response;
        }
        #endregion

        #region Model/Asset downloads
        /// <inheritdoc cref="IGeometryBackendClient.DownloadModel"/>
        public async Task<Stream> DownloadModel(IGeometryBackendContext context)
        {
            var response = await DownloadModelEx(context);
            return await response.AsStream();
        }

        /// <inheritdoc cref="IGeometryBackendClient.DownloadModelEx"/>
        public async Task<IHttpResponse> DownloadModelEx(IGeometryBackendContext context)
        {
            // The download link appears in the model data only with owner rights, hence the scope
            // hint.
            if (context.ModelData?.File?.Download == null)
            {
                throw new GeometryBackendError(
                    $@"Model download link not available, are you missing scope group.owner?");
            }

            var requestHeaders = new HttpHeadersType();
            // The bearer token is attached only when the link points under the context's base URI;
            // links to other hosts are requested without it.
            if (context.ModelData.File.Download.StartsWith(context.BaseRequestUri))
            {
                requestHeaders.Add("Authorization", $"Bearer {context.Token}", HttpHeaderTypeEnum.Request);
            }
            // The link is used exactly as the backend returned it.
            var response = await ApiRequest<EmptyGeometryBackendRequestDto>(
                context.ModelData.File.Download,
                RequestType.GET,
                requestHeaders
            );

            await response.ThrowGenericClientAndServerErrors<GeometryBackendClientError, GeometryBackendServerError, GeometryBackendErrorResponseDto>();

            return response;
        }

        /// <inheritdoc cref="IGeometryBackendClient.DownloadSdtf"/>
        public async Task<Stream> DownloadSdtf(IGeometryBackendContext context, string assetId) {
            var response = await DownloadSdtfEx(context, assetId);
            return await response.AsStream();
        }

        /// <inheritdoc cref="IGeometryBackendClient.DownloadSdtfEx"/>
        public async Task<IHttpResponse> DownloadSdtfEx(IGeometryBackendContext context, string assetId) {
            // Same pattern as DownloadFileEx, on the sdtf path of the current session.
            var requestHeaders = new HttpHeadersType();
            requestHeaders.Add("Authorization", $"Bearer {context.Token}", HttpHeaderTypeEnum.Request);

            var response = await ApiRequest<EmptyGeometryBackendRequestDto>(
                $"{context.BaseRequestUri}/session/{context.SessionId}/sdtf/{assetId}",
                RequestType.GET,
                requestHeaders
            );

            await response.ThrowGenericClientAndServerErrors<GeometryBackendClientError, GeometryBackendServerError, GeometryBackendErrorResponseDto>();

            return response;
        }

        /// <inheritdoc cref="IGeometryBackendClient.GetAllExportAssets(IGeometryBackendContext, IComputationResult)"/>
        public IEnumerable<IGeometryBackendAsset> GetAllExportAssets(IGeometryBackendContext context, IComputationResult? result)
        {
            // Exports from the given result take precedence; the context's model data is used when
            // the result or its exports are null.
            var exports = result?.ResultDto?.Exports ?? context?.ModelData?.Exports;
            if (exports == null)
            {
                throw new GeometryBackendError("Exports not found, please use a session-based context.");
            }
            // Flattens every export's content into one asset list, tagging each asset with its
            // export id and filename.
            return exports.SelectMany(kvp =>
            {
                var id = kvp.Key;
                var dto = kvp.Value;
                // Null content counts as empty, and content items without an href are skipped,
                // since there is nothing to fetch.
                return (dto.Content ?? new List<GeometryBackendExportContentDto>()).Where(contentDto => contentDto.Href != null).Select(contentDto => new GeometryBackendAsset(context!, contentDto, id, dto.Filename));
            });
        }

        /// <inheritdoc cref="IGeometryBackendClient.GetAllOutputAssetsForFormat(IGeometryBackendContext, string)"/>
        public IEnumerable<IGeometryBackendAsset> GetAllOutputAssetsForFormat(
            IGeometryBackendContext context,
            string format
        )
        {
            // Without a result, assets come from the context's model data only.
            return GetAllOutputAssetsForFormat(context, null, format);
        }

        /// <inheritdoc cref="IGeometryBackendClient.GetAllOutputAssetsForFormat(IGeometryBackendContext, IComputationResult?, string)"/>
        public IEnumerable<IGeometryBackendAsset> GetAllOutputAssetsForFormat(
            IGeometryBackendContext context,
            IComputationResult? result,
            string format
        )
        {
            // Same precedence as for exports: result outputs first, then context outputs.
            var outputs = result?.ResultDto?.Outputs ?? context?.ModelData?.Outputs;
            if (outputs == null)
            {
                throw new GeometryBackendError("Outputs not found, please use a session-based context.");
            }
            return outputs.SelectMany(kvp =>
            {
                var id = kvp.Key;
                var dto = kvp.Value;
                // Format is compared by exact string equality, and content without an href is
                // dropped.
                return (dto.Content ?? new List<GeometryBackendOutputContentDto>())
                    .Where(contentDto => contentDto.Format == format && contentDto.Href != null)
                    .Select(contentDto => new GeometryBackendAsset(context!, contentDto, id));
            });
        }
        
        /// <inheritdoc cref="IGeometryBackendClient.GetAsset"/>
        public async Task<Stream> GetAsset(IGeometryBackendContext context, string assetUri)
        {
            var requestHeaders = new HttpHeadersType();
            // The token is sent only when present and when the asset URI starts with the context's
            // base URI.
            if (!string.IsNullOrEmpty(context.Token) && assetUri.StartsWith(context.BaseRequestUri))
            {
                requestHeaders.Add("Authorization", $"Bearer {context.Token}", HttpHeaderTypeEnum.Request);
            }

            var response = await ApiRequest<EmptyGeometryBackendRequestDto>(
                assetUri,
                RequestType.GET,
                requestHeaders
            );

            await response.ThrowGenericClientAndServerErrors<GeometryBackendClientError, GeometryBackendServerError, GeometryBackendErrorResponseDto>();

            // The whole body is returned as a stream after the error check.
            return await response.AsStream();
        }
        #endregion

        #region File uploads
        /// <inheritdoc cref="IGeometryBackendClient.UploadFile"/>
        public async Task<IFileUploadResult> UploadFile(
            IGeometryBackendContext context,
            string parameterId,
            Stream stream,
            string contentType,
            string? filename = null
        )
        {
            // Wraps the single file so it can share the batch upload path.
            var file = new FileUploadData
            {
                Id = parameterId,
                Stream = stream,
                ContentType = contentType,
                Filename = filename,
            };

            var response = await UploadFiles(context, new List<IFileUploadData>() { file });
            // Exactly one result exists because exactly one file was passed.
            return response.First();
        }

        /// <inheritdoc cref="IGeometryBackendClient.UploadFiles"/>
        public async Task<IEnumerable<IFileUploadResult>> UploadFiles(
            IGeometryBackendContext context,
            IEnumerable<IFileUploadData> files
        )
        {
            // ToDictionary throws on duplicate parameter ids. Each announced Size is the stream's
            // Length, so the stream must support seeking.
            var requestDtos =
                new HttpTransmittableJson<Dictionary<string, RequestFileUploadPart>>(
                files.ToDictionary(s => s.Id, s => new RequestFileUploadPart
                {
                    Size = s.Stream.Length,
                    Format = s.ContentType,
                    Filename = s.Filename
                }));
            
            // The backend answers the announcement with one upload href per parameter id.
            var actionUploadFile = GetActionByName(context.ModelData, "file-upload");
            if (actionUploadFile == null)
            {
                throw new GeometryBackendError("Action \"file-upload\" not found, please use a session-based context.");
            }
            
            // The announcement is retried once on an expired token or session but not on rate
            // limiting.
            var response =
                await GenericGeometryBackendRequestRetryOnTokenOrSessionExpired<GeometryBackendResultDto,
                    Dictionary<string, RequestFileUploadPart>>(
                    context,
                    actionUploadFile.Href,
                    RequestType.POST,
                    requestDtos
                );
            
            var uploadResults = new List<IFileUploadResult>();
            
            foreach (var file in files)
            {
                // Each upload URL and file id is found by parameter id in the response's file map;
                // an id missing from the map throws.
                var responseDto = response.Asset!.File![file.Id];
                var url = responseDto.Href;
                // The body is streamed with the caller's content type.
                var transmittableStream = new HttpTransmittableStream(file.Stream, file.ContentType);

                var requestHeaders = new HttpHeadersType();
                // A Content-Disposition header is added only when a filename is given, so the
                // backend can store the name.
                if (!String.IsNullOrEmpty(file.Filename))
                {
                    var contentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("attachment")
                    {
                        FileName = file.Filename,
                    }.ToString();
                    requestHeaders.Add("Content-Disposition", contentDisposition, HttpHeaderTypeEnum.Content);
                }

                // Files go up one after another; a failure is recorded in the result and does not
                // stop the remaining uploads.
                try
                {
                    var uploadResponse = await ApiRequest<Stream>(
                        url,
                        RequestType.PUT,
                        requestHeaders,
                        transmittableStream
                    );
                    // Only 200 and 201 count as success; other statuses give Success false without
                    // an exception.
                    var success = uploadResponse.Response.StatusCode == System.Net.HttpStatusCode.OK ||
                                  uploadResponse.Response.StatusCode == System.Net.HttpStatusCode.Created;
                    uploadResults.Add(new FileUploadResult
                        { ParameterId = file.Id, FileId = responseDto.Id, Success = success });
                }
                catch (Exception e)
                {
                    // No FileId is set on failure; the exception is kept for the caller.
                    uploadResults.Add(new FileUploadResult
                        { ParameterId = file.Id, Success = false, Exception = e });
                }
            }
            return uploadResults;
        }
        
        /// <inheritdoc cref="IGeometryBackendClient.UploadModel(IGeometryBackendContext, Stream, ModelFileTypeEnum)"/>
        public async Task<bool> UploadModel(
            IGeometryBackendContext context,
            Stream stream,
            ModelFileTypeEnum fileType
        )
        {
            // The configured file type is visible only with owner rights, so a missing value
            // points at the scope.
            if (context.ModelData?.Setting?.Computation?.FileType == null)
            {
                throw new GeometryBackendError(@"The configured file type of the geometry backend model can not be determined, are you missing scope group.owner?");
            }
            // The stream must match the type the model was created with, e.g. a .gh upload to a
            // model configured for .ghx is rejected.
            if (context.ModelData.Setting?.Computation?.FileType != fileType)
            {
                throw new ArgumentOutOfRangeException($"The model has been created using file type {context.ModelData.Setting?.Computation?.FileType}");
            }
            // Uploading is allowed only while the model is still NotUploaded; a second upload is
            // rejected here.
            if (context.ModelData?.Model?.Status != ModelStatusEnum.NotUploaded)
            {
                throw new GeometryBackendError($"Model upload not allowed in status {context.ModelData?.Model.Status}");
            }
            if (context.ModelData?.File?.Upload == null)
            {
                throw new GeometryBackendError("Model upload url not available, are you missing scope group.owner?");
            }

            // No content type is given for the model file.
            var transmittableStream = new HttpTransmittableStream(stream);

            // The PUT goes to the upload URL with no extra headers and outside the retry wrappers.
            var response = await ApiRequest<Stream>(
                context.ModelData?.File?.Upload,
                RequestType.PUT,
                null,
                transmittableStream
            );

            // True only for 200 or 201; other statuses give false rather than an exception.
            return response.Response.StatusCode == System.Net.HttpStatusCode.OK || response.Response.StatusCode == System.Net.HttpStatusCode.Created;
        }
        
        /// <inheritdoc cref="IGeometryBackendClient.UploadModel(IGeometryBackendContext, string)"/>
        public async Task<bool> UploadModel(
            IGeometryBackendContext context,
            string filePath
        )
        {
            // The file is opened before its extension is checked, so a missing file throws before
            // any type check.
            using (var stream = new FileStream(filePath, FileMode.Open))
            {
                var info = new FileInfo(filePath);
                var ext = info.Extension.StartsWith(".") ? info.Extension.Substring(1) : info.Extension;
                // Any extension other than "ghx" or "gh" maps to -1, which is not a named member,
                // so the file-type comparison in UploadModel rejects it unless the configured type
                // holds that same value.
                var fileType = ext == "ghx" ? ModelFileTypeEnum.GrasshopperXml : ext == "gh" ? ModelFileTypeEnum.GrasshopperBinary : (ModelFileTypeEnum)(-1);
                return await UploadModel(context, stream, fileType);
            }
        }
       
        #endregion
        
        #region SDTF uploads and related
        /// <inheritdoc cref="IGeometryBackendClient.UploadSdtf"/>
        public async Task<IEnumerable<ISdtfUploadResult>> UploadSdtf(
            IGeometryBackendContext context,
            IEnumerable<ISdtfUploadData> sdtfs
        ) {
            // A lazy projection: it runs again each time requestDtos is enumerated, both when the
            // body is serialized and when paired with the responses below.
            var requestDtos = sdtfs.Select(s =>
                new RequestSdtfUploadPartDto
                {
                    ContentLength = s.Stream.Length,
                    ContentType = RequestSdtfUploadPartTypeEnum.Sdtf,
                    Namespace = s.Namespace,
                }
            );
                
            // The body is a list of parts in input order; the response is matched back by
            // position, not by key.
            var body = new HttpTransmittableJson<IEnumerable<RequestSdtfUploadPartDto>>(requestDtos);

            var actionSdtfUpload = GetActionByName(context.ModelData, "sdtf-upload");
            if (actionSdtfUpload == null)
            {
                throw new GeometryBackendError("Action \"sdtf-upload\" not found, please use a session-based context.");
            }
            
            // Retried once on an expired token or session, not on rate limiting.
            var response = await GenericGeometryBackendRequestRetryOnTokenOrSessionExpired<GeometryBackendResultDto, IEnumerable<RequestSdtfUploadPartDto>>(
                context,
                actionSdtfUpload.Href,
                RequestType.POST,
                body
            );

            // upload files to respective urls
            var uploadResults = new List<ISdtfUploadResult>();
            // Walks the response's sdtf entries in step with the inputs, so the nth href is used
            // for the nth stream.
            var itResponse = response.Asset!.Sdtf!.GetEnumerator();
            // A second enumerator over the same projection gives each stream its content type and
            // encoding.
            var itDtos = requestDtos.GetEnumerator();
            foreach (var sdtf in sdtfs)
            {
                // MoveNext's return value is not checked.
                itResponse.MoveNext();
                var responseDto = itResponse.Current;
                var url = responseDto.Href;
                
                itDtos.MoveNext();
                var dto = itDtos.Current;

                // The content type is sent as the enum's declared member value, with the part's
                // encoding.
                var transmittableStream = new HttpTransmittableStream(sdtf.Stream,
                    dto.ContentType.GetEnumMemberValue(),
                    dto.ContentEncoding
                );

                // Each upload is tried on its own; errors are recorded per item and the loop
                // continues.
                try
                {
                    var uploadResponse = await ApiRequest<Stream>(
                        url,
                        RequestType.PUT,
                        null,
                        transmittableStream
                    );
                    
                    var success = uploadResponse.Response.StatusCode == System.Net.HttpStatusCode.OK || uploadResponse.Response.StatusCode == System.Net.HttpStatusCode.Created;
                    uploadResults.Add(new SdtfUploadResult{
                        Dto = responseDto,
                        Success = success,
                    });
                } catch (Exception e) {
                    // The response entry is kept even on failure, so the caller can see which slot
                    // failed.
                    uploadResults.Add(new SdtfUploadResult{
                        Dto = responseDto,
                        Success = false,
                        Exception = e,
                    });
                }
            }

            return uploadResults;
        }

        /// <inheritdoc cref="IGeometryBackendClient.UploadSdtfAsset"/>
        public Task<IEnumerable<IParameterData>> UploadSdtfAsset(IGeometryBackendContext context, IEnumerable<IParameterData> parameterData) {
            // Uploading sdTF assets is delegated to the optional util supplied through the
            // constructor.
            if (GeometryBackendSdtfUtil == null)
                throw new Exception("IGeometryBackendSdtfUtil could not be resolved by IOC container, did you install implementations from TalvoNor.SdTf ?");

            // The util's task is returned as is, without an await here.
            return GeometryBackendSdtfUtil.UploadSdtfAsset(context, parameterData);
        }
        #endregion


        /// <inheritdoc cref="IGeometryBackendClient.WaitForCachedExport(IGeometryBackendContext, IComputationResult, int)"/>
        public async Task<IComputationResult> WaitForCachedExport(IGeometryBackendContext context, IComputationResult computationResult, int maxWaitMsecs = 0)
        {
            // Export and output polling are set up separately; each runs only if the first result
            // contained that section.
            Dictionary<string,string>? delayedExportIds = null;
            GeometryBackendActionDto? actionCacheExports = null;
            HttpTransmittableJson<IDictionary<string, string>>? bodyDataExports = null;
            if (computationResult.ResultDto.Exports != null) {
                // Only entries that still have a delay are polled, keyed by id with their version
                // as value.
                delayedExportIds = computationResult.ResultDto.Exports
                    .Where(kvp => kvp.Value.Delay != null)
                    .ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Version);  // params for export-cache only require hash
                // The export-cache action is required whenever the result has an exports section,
                // even if no export is delayed.
                actionCacheExports = GetActionByName(context.ModelData, "export-cache");
                if (actionCacheExports == null)
                    throw new GeometryBackendError("Action \"export-cache\" not found, please use a session-based context.");
                bodyDataExports = new HttpTransmittableJson<IDictionary<string, string>>(delayedExportIds);
            }
            
            Dictionary<string, string>? delayedOutputIds = null;
            GeometryBackendActionDto? actionCacheOutputs = null;
            HttpTransmittableJson<IDictionary<string, string>>? bodyDataOutputs = null;
            if (computationResult.ResultDto.Outputs != null) {    
                // Same filter for outputs: only those with a delay, mapped to their versions.
                delayedOutputIds = computationResult.ResultDto.Outputs
                    .Where(kvp => kvp.Value.Delay != null)
                    .ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Version);  // params for output-cache only require hash
                // Outputs are polled through the "cache" action, the same one ComputeOutputs'
                // follow-up uses.
                actionCacheOutputs = GetActionByName(context.ModelData, "cache");
                if (actionCacheOutputs == null)
                    throw new GeometryBackendError("Action \"cache\" not found, please use a session-based context.");
                bodyDataOutputs = new HttpTransmittableJson<IDictionary<string, string>>(delayedOutputIds);
            }

            // The budget is counted from here; the caller passes only what is left of its own
            // budget.
            var stampStart = DateTime.UtcNow;
            while (true)
            {
                // Starts high and is lowered to the smallest delay and remaining time seen in this
                // round.
                var timeToWait = 99999;

                if (actionCacheExports != null)
                {
                    // Each round re-sends the same export versions; only token or session expiry
                    // is retried.
                    computationResult = new ExportResult(await GenericGeometryBackendRequestRetryOnTokenOrSessionExpired<GeometryBackendResultDto, IDictionary<string, string>>(
                        context,
                        actionCacheExports.Href,
                        RequestType.PUT,
                        bodyDataExports
                    ));

                    // Example: maxWaitMsecs 5000 after 5200 ms gives remainingExport -200, which
                    // ends the loop.
                    var elapsedExport = (int)(DateTime.UtcNow - stampStart).TotalMilliseconds;
                    var remainingExport = maxWaitMsecs - elapsedExport;
                    if (computationResult.HasFailed
                        || computationResult.Delay < 0
                        || remainingExport < 0
                    )
                        break;

                    // Example: Delay 1500 with 3000 ms left gives timeToWait 1500.
                    timeToWait = Math.Min(Math.Min(timeToWait, computationResult.Delay), remainingExport);
                }

                if (actionCacheOutputs != null)
                {
                    // When exports are also polled, this replaces the export result, so the
                    // outputs result is the one kept at the end of the round.
                    computationResult = new ComputationResult(await GenericGeometryBackendRequestRetryOnTokenOrSessionExpired<GeometryBackendResultDto, IDictionary<string, string>>(
                        context,
                        actionCacheOutputs.Href,
                        RequestType.PUT,
                        bodyDataOutputs
                    ));

                    var elapsedOutput = (int)(DateTime.UtcNow - stampStart).TotalMilliseconds;
                    var remainingOutput = maxWaitMsecs - elapsedOutput;
                    if (computationResult.HasFailed
                        || computationResult.Delay < 0
                        || remainingOutput < 0
                    )
                        break;

                    // Combines with the export value, so the sleep follows whichever section wants
                    // to be polled sooner.
                    timeToWait = Math.Min(Math.Min(timeToWait, computationResult.Delay), remainingOutput);
                }

                // Blocks the thread between rounds instead of awaiting.
                System.Threading.Thread.Sleep(timeToWait);
            }
            // Returns the last result read before a break: failed, finished (negative Delay) or
            // out of time.
            return computationResult;
        }

        /// <inheritdoc cref="IGeometryBackendClient.WaitForCachedOutputs(IGeometryBackendContext, IComputationResult, int)"/>
        public async Task<IComputationResult> WaitForCachedOutputs(IGeometryBackendContext context, IComputationResult computationResult, int maxWaitMsecs = 0)
        {
            // Unlike the export path, all outputs are sent, not only the delayed ones; the
            // null-forgiving operator assumes outputs exist.
            Dictionary<string, string> delayedIds = computationResult.ResultDto.Outputs!
                .ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Version);  // for output-cache call, we only need the versions
            
            
            // Looked up once; the same href and body are reused on every poll.
            var actionCache = GetActionByName(context.ModelData, "cache");
            if (actionCache == null)
            {
                throw new GeometryBackendError("Action \"cache\" not found, please use a session-based context.");
            }
                        
            var body = new HttpTransmittableJson<IDictionary<string, string>>(delayedIds);

            // The deadline is measured from this point, not from the caller's first request.
            var stampStart = DateTime.UtcNow;
            while (true)
            {
                // Each poll replaces the result; only the latest response is returned.
                computationResult = new ComputationResult(await GenericGeometryBackendRequestRetryOnTokenOrSessionExpired<GeometryBackendResultDto, IDictionary<string, string>>(
                    context,
                    actionCache.Href,
                    RequestType.PUT,
                    body
                ));
                
                var elapsed = (int)(DateTime.UtcNow - stampStart).TotalMilliseconds;
                var remaining = maxWaitMsecs - elapsed;
                // Same exit rule as the other loops: failed, negative Delay or no time left.
                if (computationResult.HasFailed
                    || computationResult.Delay < 0
                    || remaining < 0
                )
                    break;

                // Example: Delay 2000 with 800 ms left sleeps 800, and the next poll then finds
                // the time used up.
                System.Threading.Thread.Sleep(Math.Min(computationResult.Delay, remaining));
            }
            return computationResult;
        }

        /// <inheritdoc cref="IGeometryBackendClient.WaitForModelChecking(IGeometryBackendContext, bool, Action{int, string}, int)"/>
        public async Task<IGeometryBackendContext> WaitForModelChecking(IGeometryBackendContext context, bool publish, Action<int, string>? progress = null, int waitTime = 60)
        {
            // A platform client is needed to patch the platform model and to build new contexts at
            // the end.
            if (context.PlatformClient == null)
                throw new ArgumentException("A context created using a PlatformClient is required.");

            // Status polling uses the low-level API built from the context's V1 URI and token.
            var client = context.GeometryBackendClient.CreateLowLevelApi(context);
            progress?.Invoke(25, "Waiting for model checking to start...");

            // wait for the model to be updated to "uploaded" (or later) status
            var model = await client.Model.Get(context.GeometryBackendModelId);
            // The null-forgiving operator assumes the response carries model data.
            var status = model.Model!.Status;

            // Any status other than uploaded, not uploaded or pending means checking has already
            // ended, so the context is returned unchanged and the platform model is not patched.
            if ( status != ModelStatusEnum.Uploaded 
                && status != ModelStatusEnum.NotUploaded 
                && status != ModelStatusEnum.Pending
            )
            {
                return context;
            }

            // One start time covers both waits, so time spent waiting for the upload counts
            // against the checking timeout too.
            var start = DateTime.Now;
            // Polls every 2.5 s until the backend registers the upload; after waitTime seconds, 60
            // by default, it gives up and returns a fresh platform context.
            while (status == ModelStatusEnum.NotUploaded)
                if ((DateTime.Now - start).TotalSeconds > waitTime)
                {
                    // The fresh context is built from the stored platform id and scopes, without
                    // patching the platform model.
                    return await GetContext(context.PlatformModelId!, context.PlatformClient!, ConvertScopes(context.Scopes!));
                }
                else
                {
                    await Task.Delay(2500);
                    model = await client.Model.Get(context.GeometryBackendModelId);
                    status = model.Model!.Status;
                }

            // The checking timeout is twice this value, in milliseconds.
            var maxCompTime = model.Setting!.Computation!.MaxCompTime;

            // Stops on pending, denied or confirmed; a model already pending skips the loop.
            while (status != ModelStatusEnum.Pending && status != ModelStatusEnum.Denied && status != ModelStatusEnum.Confirmed)
            {
                // Progress runs from 30 toward 70; example: maxCompTime 10000 and 5000 ms elapsed
                // gives 30 + 40 * 5000 / 20000 = 40.
                progress?.Invoke((int)(30 + 40 * ((DateTime.Now - start).TotalMilliseconds) / (2 * maxCompTime)!), "Model checking in progress...");
                // Example: with maxCompTime 10000 the wait ends after 20000 ms and a new plain
                // context is returned.
                if ((DateTime.Now - start).TotalMilliseconds > 2 * maxCompTime)
                {
                    return await GetContext(context.PlatformModelId!, context.PlatformClient!, ConvertScopes(context.Scopes!));
                }
                else
                {
                    await Task.Delay(2500);
                    model = await client.Model.Get(context.GeometryBackendModelId);
                    status = model.Model!.Status;
                }
            }

            progress?.Invoke(80, "Model checking completed, updating model status...");

            // update the platform model status
            var patchDto = new ModelPatchDto();
            // The first patch is sent with an empty DTO; its response is kept and used for the
            // final context.
            var platformModelResponsePatch = await context.PlatformClient.ModelApi.Patch(context.PlatformModelId!, patchDto);

            // if the publish flag was set but checking is done, we set to done
            if (publish && status == ModelStatusEnum.Confirmed)
            {
                // Only a confirmed model is marked done, and only when publishing was asked for;
                // the same DTO object is patched again.
                patchDto.Status = PlatformBackend.DTO.ModelStatusEnum.Done;
                platformModelResponsePatch = await context.PlatformClient.ModelApi.Patch(context.PlatformModelId!, patchDto);
            }

            progress?.Invoke(90, "Retrieving context...");
            // A confirmed model whose settings allow backend ticket access gets a session context;
            // any other model gets a plain context.
            if (status == ModelStatusEnum.Confirmed && model.Setting!.Authentication!.Ticket!.Backendaccess)
            {
                return await GetSessionContext(context.PlatformModelId!, context.PlatformClient!, ConvertScopes(context.Scopes!));
            }
            else
            {
                // The plain context carries the latest patch response as its model DTO.
                return await GetContext(context.PlatformModelId!, context.PlatformClient!, ConvertScopes(context.Scopes!), modelDto: platformModelResponsePatch.Data);
            }
        }

        #region Private methods
        /// <summary>
        /// Picks the one string sent for a parameter, in this order: string value, asset id,
        /// advanced value.
        /// </summary>
        private string? ConvertParameterData(IParameterData parameterData)
        {
            // An empty string is not null, so it is sent as is.
            if (parameterData.StringValue != null)
                return parameterData.StringValue;

            if (parameterData.AssetId != null)
                return parameterData.AssetId;

            // Advanced values are serialized without indentation and with null members omitted.
            if (parameterData.AdvancedValue != null)
                return JsonConvert.SerializeObject(parameterData.AdvancedValue, Formatting.None, JsonSerializerSettings);

            // A parameter with none of the three values throws, so null is never returned from
            // here.
            throw new ArgumentException($"Invalid parameter data for parameter id {parameterData.Id}, did you forget to call UploadSdtf ?");
        }
        
        /// <summary>
        /// Outermost retry layer: handles rate limiting within a deadline, and leaves token and
        /// session expiry to the inner layers.
        /// </summary>
        private async Task<Tresponse?> GenericGeometryBackendRequestRetryOnRateLimit<Tresponse, Trequest>(
            IGeometryBackendContext context,
            string url,
            RequestType type,
            IHttpTransmittable<Trequest>? data = null,
            DateTimeOffset? waitUntil = null,
            int backoff = 1) 
        {
            try
            {
                // Every attempt, the first and each retry, passes through the session and token
                // retry layers.
                return await GenericGeometryBackendRequestRetryOnTokenOrSessionExpired<Tresponse, Trequest>(
                    context,
                    url,
                    type,
                    data
                );
            }
            catch (GeometryBackendRateLimitExceededError e)
            {
                // we handle the rate limit retry-after here again, because we need to care about also the maximal wait time.
                int? retryAfter = -1;
                // Clamps zero or negative backoff to 1 second, so the doubling below always grows.
                if ( backoff <= 1)
                    backoff = 1;
                // Without a deadline, or once it has passed, the rate-limit error is rethrown
                // unchanged.
                if (waitUntil == null || waitUntil < DateTimeOffset.UtcNow)
                    throw;

                // The time left until waitUntil, rounded up to whole seconds, so it can be
                // compared with Retry-After.
                var maxWaitMsecs = (int) Math.Ceiling((waitUntil.Value - DateTimeOffset.UtcNow).TotalSeconds);

                // Retry-After may be an absolute date or a delta; the date form wins when both are
                // present.
                var retryAfterAbs = e.HttpResponseMessage?.Headers.RetryAfter?.Date;
                var retryAfterOffset = e.HttpResponseMessage?.Headers.RetryAfter?.Delta;
                // Example: a date 2.3 s ahead rounds up to 3; with no header, retryAfter stays -1
                // and is then raised to the backoff.
                if ( retryAfterAbs != null)
                    retryAfter = (int) Math.Ceiling((retryAfterAbs.Value - DateTimeOffset.UtcNow).TotalSeconds);
                else if ( retryAfterOffset != null )
                    retryAfter = (int) Math.Ceiling(retryAfterOffset.Value.TotalSeconds);

                // if retryAfter is too small, we use the backoff time
                if ( retryAfter < backoff)
                    retryAfter = backoff;

                // Example: 5 seconds left and a Retry-After of 8 makes the rate-limit error
                // propagate instead of waiting.
                if ( retryAfter > maxWaitMsecs )
                    throw;

                // Blocks the thread for the chosen number of seconds before trying again.
                System.Threading.Thread.Sleep(1000 * retryAfter.Value);  // seconds to milliseconds

                // Each retry doubles the backoff (1, 2, 4 seconds) and keeps the same deadline, so
                // recursion ends once a wait no longer fits.
                return await GenericGeometryBackendRequestRetryOnRateLimit<Tresponse, Trequest>(
                    context,
                    url,
                    type,
                    data,
                    waitUntil,
                    2 * backoff
                );
            }
            
        }

        /// <summary>
        /// Innermost retry layer: on an expired token it refreshes the context's token once and
        /// repeats the request.
        /// </summary>
        private async Task<Tresponse?> GenericGeometryBackendRequestRetryOnTokenExpired<Tresponse, Trequest>(
            IGeometryBackendContext context,
            string url,
            RequestType type,
            IHttpTransmittable<Trequest>? data = null)
        {
            try
            {
                // Uses the context's current token and default headers.
                return await GenericGeometryBackendRequest<Tresponse, Trequest>(
                    url,
                    type,
                    context.Token,
                    context.DefaultRequestHeaders,
                    data
                );
            }
            catch (GeometryBackendTokenExpiredError)
            {
                var tokenRefreshed = false;
                try
                {
                    // A failed refresh propagates its own exception rather than the original
                    // expiry error.
                    tokenRefreshed = await context.RefreshToken();
                }
                catch
                {
                    throw;
                }

                // A refresh that reports false makes the original expiry error propagate.
                if (!tokenRefreshed)
                    throw;  // rethrow the original error

                // The repeat reads context.Token again, so it uses the refreshed token; a second
                // expiry is not retried.
                return await GenericGeometryBackendRequest<Tresponse, Trequest>(
                    url,
                    type,
                    context.Token,
                    context.DefaultRequestHeaders,
                    data
                );
            }
        }
        
        /// <summary>
        /// Middle layer: on an expired session it renews the session and repeats the request with
        /// the new session id.
        /// </summary>
        private async Task<Tresponse?> GenericGeometryBackendRequestRetryOnTokenOrSessionExpired<Tresponse, Trequest>(
            IGeometryBackendContext context,
            string url,
            RequestType type,
            IHttpTransmittable<Trequest>? data = null)
        {
            try
            {
                // Token expiry is handled by the inner layer before a session error reaches this
                // one.
                return await GenericGeometryBackendRequestRetryOnTokenExpired<Tresponse, Trequest>(
                    context,
                    url,
                    type,
                    data
                );
            }
            catch (GeometryBackendSessionExpiredError)
            {
                try
                {
                    // The old id is saved first because RefreshSession changes the id the context
                    // reports.
                    var prevSessionId = context.SessionId;
                    await context.RefreshSession();
                    
                    var newSessionId = context.SessionId;
                    // Session-scoped URLs contain the session id, so the old id is replaced with
                    // the new one in the URL.
                    url = url.Replace(prevSessionId!, newSessionId!);
                }
                catch
                {
                    throw;
                }

                // The repeat bypasses the token layer, so a token expiry at this point is not
                // retried.
                return await GenericGeometryBackendRequest<Tresponse, Trequest>(
                    url,
                    type,
                    context.Token,
                    context.DefaultRequestHeaders,
                    data
                );
            }
        }
        
        /// <summary>
        /// Maps one scope to the platform scope enum member of the same name.
        /// </summary>
        private ModelTokenScopeEnum ConvertScope(TokenScopeEnum scope)
        {
            switch (scope)
            {
                case TokenScopeEnum.GroupAnalytics:
                    return ModelTokenScopeEnum.GroupAnalytics;
                case TokenScopeEnum.GroupExport:
                    return ModelTokenScopeEnum.GroupExport;
                case TokenScopeEnum.GroupOwner:
                    return ModelTokenScopeEnum.GroupOwner;
                case TokenScopeEnum.GroupView:
                    return ModelTokenScopeEnum.GroupView;
                case TokenScopeEnum.FileDownload:
                    return ModelTokenScopeEnum.FileDownload;
                // Values without a matching case map to Unknown instead of throwing.
                default:
                    return ModelTokenScopeEnum.Unknown;
            }
        }

        /// <summary>
        /// Reverse mapping, from the platform scope enum to the geometry backend token scope enum.
        /// </summary>
        private TokenScopeEnum ConvertScope(ModelTokenScopeEnum scope)
        {
            switch (scope)
            {
                case ModelTokenScopeEnum.GroupAnalytics:
                    return TokenScopeEnum.GroupAnalytics;
                case ModelTokenScopeEnum.GroupExport:
                    return TokenScopeEnum.GroupExport;
                case ModelTokenScopeEnum.GroupOwner:
                    return TokenScopeEnum.GroupOwner;
                case ModelTokenScopeEnum.GroupView:
                    return TokenScopeEnum.GroupView;
                case ModelTokenScopeEnum.FileDownload:
                    return TokenScopeEnum.FileDownload;
                default:
                    return TokenScopeEnum.Unknown;
            }
        }

        /// <summary>
        /// ToList evaluates the mapping at once, so the caller gets a fixed list.
        /// </summary>
        public IEnumerable<ModelTokenScopeEnum> ConvertScopes(IEnumerable<TokenScopeEnum> scopes)
        {
            return scopes.Select(s => ConvertScope(s)).ToList();
        }
        
        /// <summary>
        /// Used to turn the platform scopes passed to the factories into the scopes stored on the
        /// context.
        /// </summary>
        public IEnumerable<TokenScopeEnum> ConvertScopes(IEnumerable<ModelTokenScopeEnum> scopes)
        {
            return scopes.Select(s => ConvertScope(s)).ToList();
        }
        #endregion
    }
}
