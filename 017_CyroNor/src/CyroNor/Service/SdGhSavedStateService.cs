/*
 * Builds canvas input values and computed output chunks for an ElviDex saved state, or for a model
 * id together with parameter values. Inputs come from the parameters that the geometry backend
 * service includes on the canvas. Plain values pass through unchanged, while sdtf-typed values are
 * parsed and resolved to a chunk wrapper from an asset that is cached for the length of one call.
 * Outputs are produced by uploading sdtf assets, running the computation, reading the sdtf output
 * streams and matching each output chunk definition to a wrapper by id.
 */
using Newtonsoft.Json.Linq;

using CyroNor.Dto;
using CyroNor.Models;
using CyroNor.Service.Interfaces;

using ElviDex.Public.SdDtf.Util;
using ElviDex.SDK.GeometryBackend;

using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CyroNor.Service
{
    /// <summary>
    /// Offers functions for the ElviDex SavedStates 
    /// </summary>
    public class SdGhSavedStateService : ISdGhSavedStateService
    {
        private readonly ISdGhExternalServicesFacade facade;
        private readonly ISdGhGeometryBackendService geometryBackendService;

        public SdGhSavedStateService(ISdGhExternalServicesFacade facade, ISdGhGeometryBackendService geometryBackendService)
        {
            this.facade = facade;
            this.geometryBackendService = geometryBackendService;
        }

        /// <inheritdoc/>
        public Task<IEnumerable<InputParameterDto>> GetParametersForInputAsync(ElviDexSavedState savedState)
        {
            return GetParametersForInputAsync(savedState.PlatformBackendModelId, savedState.Parameters);
        }

        /// <inheritdoc/>
        public async Task<IEnumerable<InputParameterDto>> GetParametersForInputAsync(string platformBackendModelId, IDictionary<string, string> parameters)
        {
            var context = await facade.GeometryBackendContextService.GetContextAsync(platformBackendModelId, true);

            var result = new List<InputParameterDto>();
            // Lives only for this call, so several parameters that point at the same asset id
            // trigger one download and one read.
            var temporaryAssetCache = new Dictionary<string, ElviDex.Public.SdDtf.ISdDtfAsset>();


            // A supplied value wins over the default: if parameters holds "p1" -> "5", parameter
            // p1 gets "5", and a parameter missing from the dictionary gets its Defval, which may
            // itself be null.
            var parametersToInput = geometryBackendService.GetParametersToIncludeOnGhCanvas(context).Select(p => new
            {
                param = p,
                requiresSdtf = facade.GeometryBackendUtil.ParameterTypeRequiresSdtf(p.Type),
                value = parameters.ContainsKey(p.Id) ? parameters[p.Id] : p.Defval
            }).ToList();


            foreach (var p in parametersToInput)
            {
                // Non-sdtf parameters carry only the raw string value and get no chunk wrapper.
                if (!p.requiresSdtf)
                {
                    result.Add(new InputParameterDto
                    {
                        ParameterDefinition = p.param,
                        IsSdtfType = false,
                        Value = p.value
                    });
                    continue;
                }

                // Parse & Resolve the sdtf(p.value)
                IChunkWrapper chunkWrapper = null;
                // An empty or null value skips parsing, so the entry is still added below with a
                // null ChunkWrapper.
                if (!string.IsNullOrEmpty(p.value))
                {
                    var parseResult = facade.ParameterSdtfArgumentParser.Parse(p.value);

                    if (parseResult.HasAsset)
                    {
                        var asset = await GetAssetCachedAsync(platformBackendModelId, parseResult.AssetId, temporaryAssetCache);

                        // The chunk is chosen from the parsed chunk id and name together with the
                        // parameter's id and name; if nothing is selected, the wrapper stays null.
                        if (asset.TryGetChunkBySelectionLogic(parseResult.ChunkId, parseResult.ChunkName, p.param.Id, p.param.Name, out var sdtfChunk))
                        {
                            chunkWrapper = facade.SdtfUtils.CreateChunkWrapper(sdtfChunk);
                        }
                    }
                }

                // Every sdtf parameter produces an entry, whether or not it was resolved, so the
                // result keeps one item per included parameter, in canvas order.
                result.Add(new InputParameterDto
                {
                    ParameterDefinition = p.param,
                    IsSdtfType = true,
                    ChunkWrapper = chunkWrapper,
                    Value = p.value
                });
            }

            return result;
        }

        /// <inheritdoc/>
        public Task<IEnumerable<OutputChunkDto>> GetOutputChunksAsync(ElviDexSavedState savedState)
        {
            // Flattens the saved state's key/value dictionary into parameter data for the shared
            // overload.
            var parameterData = savedState.Parameters.Select(x => new ParameterData(x.Key, x.Value));
            return GetOutputChunksAsync(savedState.PlatformBackendModelId, parameterData);
        }

        /// <inheritdoc/>
        public async Task<IEnumerable<OutputChunkDto>> GetOutputChunksAsync(string platformBackendModelId, IEnumerable<IParameterData> parameterData)
        {
            var sessionContext = await facade.GeometryBackendContextService.GetContextAsync(platformBackendModelId, true);


            // Outputs with null Chunks are dropped, and the chunks are flattened in output Order,
            // with a missing Order treated as 0.
            var outputChunks = sessionContext.ModelData.Outputs.Values
                .OrderBy(o => o.Order ?? 0)
                .Where(o => o.Chunks != null)
                .SelectMany(o => o.Chunks)
                .ToList();

            // Upload the sdtf assets to the microservice:
            var uploadedSdtfAssets = await this.facade.GeometryBackendClient.UploadSdtfAsset(sessionContext, parameterData);

            // Compute the outputs
            var computationResult = await this.facade.GeometryBackendClient.ComputeOutputs(sessionContext, uploadedSdtfAssets, 0);

            // As we only output sdtf we only need that format
            var allOutputAssetStreams = await Task.WhenAll(this.facade.GeometryBackendClient.GetAllOutputAssetsForFormat(sessionContext, computationResult, "sdtf").Select(a => a.GetStream()));

            // Create the ChunkReader wrappers for access to the sdtf
            var sdtfChunksWrappers = this.facade.SdtfUtils.CreateChunkWrappers(allOutputAssetStreams);


            var result = new List<OutputChunkDto>();

            foreach (var outputChunk in outputChunks)
            {
                result.Add(new OutputChunkDto()
                {
                    ChunkDto = outputChunk,
                    ChunkWrapper = sdtfChunksWrappers.FirstOrDefault(x => x.Id == outputChunk.Id)
                });
            }

            return result;
        }

        #region private

        private async Task<ElviDex.Public.SdDtf.ISdDtfAsset> GetAssetCachedAsync(string platformModelId, string assetId, Dictionary<string, ElviDex.Public.SdDtf.ISdDtfAsset> temporaryCache = null)
        {
            // Try to fetch from cache
            if (temporaryCache != null && temporaryCache.ContainsKey(assetId))
            {
                return temporaryCache[assetId];
            }

            // Read from StoredAssetPool and cache
            var context = await facade.GeometryBackendContextService.GetContextAsync(platformModelId, true);

            var assetDownloader = new SdGhAssetDownloader(
                this.facade.GeometryBackendClient,
                context,
                assetId
            );

            // The downloader is handed to the stored asset pool together with the asset id and
            // model id, and the pool returns a file path for the asset.
            var assetFilePath = facade.StoredAssetPoolPublic.GetOrAddSavedState(
                assetId,
                context.GeometryBackendModelId,
                assetDownloader,
                null
            );

            var asset = facade.SdDtfReader.ReadFromFile(assetFilePath);

            if (temporaryCache != null)
            {
                // Stored only after a successful read, so a failed read leaves no entry in the
                // cache.
                temporaryCache[assetId] = asset;
            }

            return asset;
        }

        #endregion private
    }
}
