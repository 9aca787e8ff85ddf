/*
 * Declares the geometry backend operations around IGeometryBackendContext. Only GetContext,
 * GetSessionContext, CreateAndUploadModel and WaitForModelChecking return a context, and nearly
 * every other method takes one, so a context must be obtained first. Parameter values come either
 * as IParameterData or as a string-to-string body dictionary, and ConvertParameterData turns the
 * first form into the second. Scopes exist in two enums: ModelTokenScopeEnum for lookups through a
 * platform client and TokenScopeEnum for those with a token generator. ConvertScopes maps between
 * the two in both directions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ElviDex.SDK.Client;
using ElviDex.SDK.GeometryBackend.Client;
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.PlatformBackend;
using ElviDex.SDK.PlatformBackend.DTO;
using ModelFileTypeEnum = ElviDex.SDK.GeometryBackend.DTO.ModelFileTypeEnum;

namespace ElviDex.SDK.GeometryBackend
{
    /// <summary>
    /// A geometry backend API client (see <see cref="GeometryBackendClient"/>).
    /// </summary>
    public interface IGeometryBackendClient
    {
        Task CloseSessionContext(IGeometryBackendContext context);

        /// <summary>
        /// Each compute, validate and save call has two overloads: one takes IParameterData values
        /// and the other a ready body dictionary.
        /// </summary>
        Task<IComputationResult> ComputeExport(IGeometryBackendContext context, string exportId, IEnumerable<IParameterData> parameterValues, int maxWaitMsecs = 0);

        Task<IComputationResult> ComputeExport(IGeometryBackendContext context, string exportId, IDictionary<string, string> bodyDict, int maxWaitMsecs = 0);

        /// <summary>
        /// Exports and outputs are requested together in one call.
        /// </summary>
        Task<IComputationResult> ComputeExports(IGeometryBackendContext context, IEnumerable<string> exportIds, IEnumerable<string> outputIds, IEnumerable<IParameterData> parameterValues, int maxWaitMsecs = 0);

        Task<IComputationResult> ComputeExports(IGeometryBackendContext context, IEnumerable<string> exportIds, IEnumerable<string> outputIds, IDictionary<string, string> bodyDict, int maxWaitMsecs = 0);

        Task ValidateParameterValues(IGeometryBackendContext context, IEnumerable<IParameterData> parameterValues);

        Task ValidateParameterValues(IGeometryBackendContext context, IDictionary<string, string> bodyDict);

        Task<IComputationResult> ComputeOutputs(IGeometryBackendContext context, IEnumerable<IParameterData> parameterValues, int maxWaitMsecs = 0);

        Task<IComputationResult> ComputeOutputs(IGeometryBackendContext context, IDictionary<string, string> bodyDict, int maxWaitMsecs = 0);

        /// <summary>
        /// This call is synchronous, and its result can be passed to any bodyDict overload.
        /// </summary>
        IDictionary<string, string> ConvertParameterData(IEnumerable<IParameterData> parameterValues);

        /// <summary>
        /// The path overload and the stream overload take the same publish flag and the same
        /// optional (int, string) progress callback that WaitForModelChecking also accepts.
        /// </summary>
        Task<IGeometryBackendContext> CreateAndUploadModel(IPlatformClient client, ModelCreateDto dto, string filePath, bool publish, Action<int, string>? progress = null);

        Task<IGeometryBackendContext> CreateAndUploadModel(
            IPlatformClient client,
            ModelCreateDto dto,
            Stream stream,
            bool publish,
            Action<int, string>? progress = null
        );

        /// <summary>
        /// Both overloads return an IDisposable resources object that the caller disposes.
        /// </summary>
        IGeometryBackendClientResources CreateLowLevelApi(string modelViewUrl, string token);

        IGeometryBackendClientResources CreateLowLevelApi(IGeometryBackendContext context);

        /// <summary>
        /// This route through the platform takes a platform model id, an optional IPlatformClient
        /// and ModelTokenScopeEnum scopes. A lifetime and an already known ModelPublicDto are
        /// optional.
        /// </summary>
        Task<IGeometryBackendContext> GetContext(
            string platformModelId,
            IPlatformClient? platformClient,
            IEnumerable<ModelTokenScopeEnum> scopes,
            int? lifetime = null,
            ModelPublicDto? modelDto = null);

        /// <summary>
        /// This direct route takes no platform client and instead takes TokenScopeEnum scopes and a
        /// token generator.
        /// </summary>
        Task<IGeometryBackendContext> GetContext(
            string geometryBackendModelId,
            string modelViewUrl,
            IEnumerable<TokenScopeEnum> scopes,
            IGeometryBackendTokenGenerator tokenCreator
        );

        Task<GeometryBackendResultDto?> GetModel(IGeometryBackendContext context);

        string? GetPlatformUserId(string token);

        Task<IGeometryBackendContext> GetSessionContext(
            string idOrSlug,
            IPlatformClient platformClient,
            IEnumerable<ModelTokenScopeEnum>? scopes = null,
            int? lifetime = null);

        /// <summary>
        /// Adds tryGetOwnerScope. The shorter overload lets scopes default to null.
        /// </summary>
        Task<IGeometryBackendContext> GetSessionContext(
            string idOrSlug,
            IPlatformClient platformClient,
            IEnumerable<ModelTokenScopeEnum>? scopes,
            bool tryGetOwnerScope,
            int? lifetime = null
        );

        /// <summary>
        /// A call with only two strings picks this overload, because the generator-first overload
        /// needs a third argument. Passing an IGeometryBackendTokenGenerator as the third
        /// positional argument selects that other overload, where the first string is a geometry
        /// model id.
        /// </summary>
        Task<IGeometryBackendContext> GetSessionContext(
            string backendTicket,
            string modelViewUrl,
            IEnumerable<TokenScopeEnum>? scopes = null,
            string? geometryModelId = null,
            IGeometryBackendTokenGenerator? tokenCreator = null
        );

        Task<IGeometryBackendContext> GetSessionContext(
            string geometryModelId,
            string modelViewUrl,
            IGeometryBackendTokenGenerator tokenCreator,
            IEnumerable<TokenScopeEnum>? scopes = null
        );

        /// <summary>
        /// The id may be null, so callers check it before use.
        /// </summary>
        string? GetSessionId(GeometryBackendResultDto result);

        Task<GeometryBackendResultDto> ListFiles(IGeometryBackendContext context, string paramId);

        Task<GeometryBackendResultDto> ListSdtf(IGeometryBackendContext context, string nameSpace);

        Task<GeometryBackendResultDto?> RefreshSession(IGeometryBackendContext context);

        Task SaveParameterDefaultValues(IGeometryBackendContext context, IEnumerable<IParameterData> parameterValues);

        Task SaveParameterDefaultValues(IGeometryBackendContext context, IDictionary<string, string> bodyDict);

        Task<Stream> DownloadFile(IGeometryBackendContext context, string paramId, string fileId);

        /// <summary>
        /// Each Ex variant returns the IHttpResponse instead of the bare stream, which exposes
        /// ContentType and ContentDispositionFilename.
        /// </summary>
        Task<IHttpResponse> DownloadFileEx(IGeometryBackendContext context, string paramId, string fileId);

        Task<Stream> DownloadModel(IGeometryBackendContext context);

        Task<IHttpResponse> DownloadModelEx(IGeometryBackendContext context);

        Task<Stream> DownloadSdtf(IGeometryBackendContext context, string assetId);

        Task<IHttpResponse> DownloadSdtfEx(IGeometryBackendContext context, string assetId);

        /// <summary>
        /// These calls are synchronous and return IGeometryBackendAsset values whose content is
        /// fetched later through GetStream. The result argument may be null.
        /// </summary>
        IEnumerable<IGeometryBackendAsset> GetAllExportAssets(IGeometryBackendContext context, IComputationResult? result);

        IEnumerable<IGeometryBackendAsset> GetAllOutputAssetsForFormat(
            IGeometryBackendContext context,
            string format
        );

        IEnumerable<IGeometryBackendAsset> GetAllOutputAssetsForFormat(
            IGeometryBackendContext context,
            IComputationResult? result,
            string format
        );

        Task<Stream> GetAsset(IGeometryBackendContext context, string assetUri);

        /// <summary>
        /// For several files, UploadFiles takes the same four values per file through
        /// IFileUploadData. It returns IFileUploadResult values, each with ParameterId, Success and
        /// Exception to check.
        /// </summary>
        Task<IFileUploadResult> UploadFile(
            IGeometryBackendContext context,
            string parameterId,
            Stream stream,
            string contentType,
            string? filename = null
        );

        Task<IEnumerable<IFileUploadResult>> UploadFiles(
            IGeometryBackendContext context,
            IEnumerable<IFileUploadData> files
        );

        /// <summary>
        /// A stream needs its ModelFileTypeEnum, which the alias binds to the geometry backend DTO
        /// type. The path overload takes no file type.
        /// </summary>
        Task<bool> UploadModel(
            IGeometryBackendContext context,
            Stream stream,
            ModelFileTypeEnum fileType
        );

        Task<bool> UploadModel(
            IGeometryBackendContext context,
            string filePath
        );

        Task<IEnumerable<ISdtfUploadResult>> UploadSdtf(
            IGeometryBackendContext context,
            IEnumerable<ISdtfUploadData> sdtfs
        );

        Task<IEnumerable<IParameterData>> UploadSdtfAsset(IGeometryBackendContext context, IEnumerable<IParameterData> parameterData);

        /// <summary>
        /// Both wait calls take a result from an earlier compute call and return a new
        /// IComputationResult. maxWaitMsecs defaults to 0, as in the compute calls.
        /// </summary>
        Task<IComputationResult> WaitForCachedExport(IGeometryBackendContext context, IComputationResult computationResult, int maxWaitMsecs = 0);

        Task<IComputationResult> WaitForCachedOutputs(IGeometryBackendContext context, IComputationResult computationResult, int maxWaitMsecs = 0);

        /// <summary>
        /// waitTime defaults to 60, and unlike maxWaitMsecs its name states no unit.
        /// </summary>
        Task<IGeometryBackendContext> WaitForModelChecking(IGeometryBackendContext context, bool publish, Action<int, string>? progress = null, int waitTime = 60);

        /// <summary>
        /// Converts between the ModelTokenScopeEnum scopes of the platform route and the
        /// TokenScopeEnum scopes of the token generator route.
        /// </summary>
        IEnumerable<ModelTokenScopeEnum> ConvertScopes(IEnumerable<TokenScopeEnum> scopes);

        IEnumerable<TokenScopeEnum> ConvertScopes(IEnumerable<ModelTokenScopeEnum> scopes);
    }
}
