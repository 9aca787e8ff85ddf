/*
 * Carries a success flag and an ordered list of Grasshopper runtime message levels paired with
 * text. The generic subclass adds a typed payload.
 */
using ElviDex.Public.SdDtf;
using ElviDex.Public.SdDtf.Util;
using ElviDex.SDK.GeometryBackend;
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.PlatformBackend.DTO;
using CyroNor.Dto;
using CyroNor.Models;
using CyroNor.Service.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CyroNor.Service;

public class SdGhSavedStateServiceSingleton : ISdGhSavedStateService
{
    private readonly ISdGhExternalServicesFacade facade;
    private readonly ISdGhGeometryBackendService geometryBackendService;

    public SdGhSavedStateServiceSingleton(
        ISdGhExternalServicesFacade facade,
        ISdGhGeometryBackendService geometryBackendService
    )
    {
        this.facade = facade;
        this.geometryBackendService = geometryBackendService;
    }

    /// <summary>
    /// Unpacks the saved state into its model id and parameter dictionary; a null savedState throws
    /// NullReferenceException here.
    /// </summary>
    public Task<IEnumerable<InputParameterDto>> GetParametersForInputAsync(ElviDexSavedState savedState)
    {
        return GetParametersForInputAsync(savedState.PlatformBackendModelId, savedState.Parameters);
    }
    public async Task<IEnumerable<InputParameterDto>> GetParametersForInputAsync(string platformBackendModelId, IDictionary<string, string> parameters)
    {
        var geometryBackendContext = await facade.GeometryBackendContextCache.GetContextAsync(platformBackendModelId);

        // Each parameter uses its saved value when the dictionary has its id, otherwise its
        // default. For example, saved {"p1":"5"} gives "5" for p1 and Defval for the rest. ToList
        // materialises the pairs before the awaiting loop.
        var parameterParameters = geometryBackendService
            .GetParametersToIncludeOnGhCanvas(geometryBackendContext)
            .Select(p =>
            {
                return new
                {
                    ParameterDefinition = p,
                    RequiresSdtf = facade.GeometryBackendUtil.ParameterTypeRequiresSdtf(p.Type),
                    Value = parameters.ContainsKey(p.Id) ? parameters[p.Id] : p.Defval
                };
            })
            .ToList();


        // Per-call cache keyed by asset id or URL, so several parameters that reference one asset
        // read it only once.
        var assets = new Dictionary<string, ISdDtfAsset>();
        var result = new List<InputParameterDto>();
        foreach (var parameter in parameterParameters)
        {
            if (parameter.RequiresSdtf)
            {
                // Stays null when the value is empty, names no asset or yields no matching chunk;
                // the DTO is still added with the raw value.
                IChunkWrapper chunkWrapper = null;

                if (!string.IsNullOrEmpty(parameter.Value))
                {
                    var parameterSdtfParseResult = facade.ParameterSdtfArgumentParser.Parse(parameter.Value);

                    if (parameterSdtfParseResult.HasAssetIdOrUrl)
                    {
                        var asset = await GetAssetCachedAsync(
                            platformBackendModelId, 
                            parameterSdtfParseResult.AssetIdOrUrl, 
                            assets
                        );

                        // Passes the parsed chunk id and name together with the parameter's id and
                        // name to the asset's selection logic; a miss leaves chunkWrapper null
                        // instead of failing.
                        if (asset.TryGetChunkBySelectionLogic(
                            parameterSdtfParseResult.ChunkId,
                            parameterSdtfParseResult.ChunkName,
                            parameter.ParameterDefinition.Id,
                            parameter.ParameterDefinition.Name,
                            out var sdtfChunk))
                        {
                            chunkWrapper = facade.SdtfUtils.CreateChunkWrapper(sdtfChunk);
                        }
                    }
                }
                result.Add(new()
                {
                    ParameterDefinition = parameter.ParameterDefinition,
                    IsSdtfType = true,
                    ChunkWrapper = chunkWrapper,
                    Value = parameter.Value
                });
            }
            else
            {
                result.Add(new()
                {
                    ParameterDefinition = parameter.ParameterDefinition,
                    IsSdtfType = false,
                    Value = parameter.Value
                });
            }
        }

        return result;
    }

    public Task<IEnumerable<OutputChunkDto>> GetOutputChunksAsync(ElviDexSavedState savedState)
    {
        // Select is lazy, so the key/value pairs are built only when the upload step enumerates
        // them.
        var parameterData = savedState.Parameters.Select(x => new ParameterData(x.Key, x.Value));
        
        return GetOutputChunksAsync(savedState.PlatformBackendModelId, parameterData);
    }
    public async Task<IEnumerable<OutputChunkDto>> GetOutputChunksAsync(string platformBackendModelId, IEnumerable<IParameterData> parameterData)
    {
        var context = await facade.GeometryBackendContextCache.GetContextAsync(platformBackendModelId);

        // Outputs are sorted by Order with null treated as 0, so Orders 2, null, 1 give null, 1,
        // 2. OrderBy is stable, and chunks keep their order within each output.
        var chunkDtos = context.ModelData.Outputs
            .Values
            // Order by Order
            .OrderBy(o => o.Order ?? 0)
            // DTOs that have Chunks
            .Where(o => o.Chunks != null)
            // flatten to chunk DTOs
            .SelectMany(o => o.Chunks).ToList();

        // Computation uses the parameter data returned by the upload, not the original values.
        var newParameterData = await facade.GeometryBackendClient.UploadSdtfAsset(context, parameterData);

        IComputationResult computationResult;

        try
        {
            computationResult = await facade.GeometryBackendClient.ComputeOutputs(context, newParameterData);
        }
        catch (GeometryBackendSdParameterValidationError e)
        {
            // Rewrites every parameter id in the validation message as 'Name' (Id), e.g. "p1
            // invalid" becomes "'Width' (p1) invalid", then rethrows it as a client error; other
            // exceptions propagate unchanged.
            var msg = e.ErrorResponse.Message;
            foreach (var p in context.ModelData.Parameters.Values)
            {
                msg = msg.Replace(p.Id, $"'{p.Name}' ({p.Id})");
            }
            throw new GeometryBackendClientError(msg);
        }

        // All sdtf output streams are requested at once; WhenAll faults if any single request
        // fails.
        var streams = await Task.WhenAll(
            facade.GeometryBackendClient
                .GetAllOutputAssetsForFormat(context, computationResult, "sdtf")
                .Select(a => a.GetStream())
        );

        var chunkWrappers = facade.SdtfUtils.CreateChunkWrappers(streams);

        var result = new List<OutputChunkDto>();
        // Each chunk definition gets the first wrapper with the same Id, or null when none
        // matches; wrappers that match no definition are dropped.
        foreach (var outputChunk in chunkDtos)
        {
            result.Add(new()
            {
                ChunkDto = outputChunk,
                ChunkWrapper = chunkWrappers.FirstOrDefault(x => x.Id == outputChunk.Id)
            });
        }

        return result;
    }

    /// <summary>
    /// Called without a dictionary, the method does no per-call reuse, and every call goes through
    /// the asset pool and reader again.
    /// </summary>
    private async Task<ISdDtfAsset> GetAssetCachedAsync(
        string platformModelId,
        string assetId,
        Dictionary<string, ISdDtfAsset> temporaryCache = null
    )
    {
        if (temporaryCache != null && temporaryCache.ContainsKey(assetId))
        { 
            return temporaryCache[assetId]; 
        }

        var context = await facade.GeometryBackendContextCache.GetContextAsync(platformModelId);
        
        var downloader = new SdGhAssetDownloader(
            facade.GeometryBackendClient,
            context,
            facade.AsyncHelper,
            assetId
        );

        // The pool is keyed by asset id and geometry backend model id and is handed the downloader
        // to use when it needs the file.
        var sdtfFile = await facade.StoredAssetPoolPublic.GetOrAddSdtfAsset(
            assetId,
            context.GeometryBackendModelId,
            downloader
        );

        var asset = facade.SdDtfReader.ReadFromFile(sdtfFile);

        // Only the parsed asset is stored, so later lookups in the same call skip both the pool
        // and the reader.
        if (temporaryCache != null)
        { 
            temporaryCache[assetId] = asset; 
        }

        return asset;
    }
}
