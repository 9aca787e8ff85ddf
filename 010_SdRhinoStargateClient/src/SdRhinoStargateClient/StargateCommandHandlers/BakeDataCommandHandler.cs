/*
 * Bakes one chunk of a computed model output into the host through the platform pipeline. After
 * logging in, it gets a geometry backend context for the model and computes the outputs with the
 * command's parameters. It then checks that the requested output and chunk exist, fetches that
 * output's sdtf asset and picks the chunk by id or by name. The chunk's values and attributes go
 * to the platform pipeline along with a context that turns on most attribute inclusion flags. The
 * pipeline's baked count and message become the reply, which Reply builds, and all of this runs
 * inside a log scope.
 */
using ElviDex.Public.Logging;
using ElviDex.SDK.GeometryBackend;
using ElviDex.SDK.Stargate.Commands.Interfaces;
using ElviDex.SDK.Stargate.Dto.Commands;
using ElviDex.SDK.Stargate;
using System;
using ElviDex.SDK.Stargate.Commands;
using System.Threading.Tasks;
using ElviDex.SDK.Stargate.Client.Interfaces;
using SdRhinoStargateClient.Service.Interfaces;
using togIO = System.IO;
using System.Linq;
using ElviDex.Common.Attributes;

namespace SdRhinoStargateClient.StargateCommandHandlers
{
    public class BakeDataCommandHandler : IBakeDataCommandHandler
    {
        /// <summary>
        /// Gives access to the login, context cache, backend client, sdtf helpers, component
        /// factories and platform pipeline that Handle uses in order.
        /// </summary>
        private readonly ISdRhStargateClientServicesFacade facade;
        private readonly ILogMessageCreator LogMessageCreator;

        public BakeDataCommandHandler(
            ISdRhStargateClientServicesFacade facade,
            ILogMessageCreator logMessageCreator
            )
        {
            this.facade = facade;
            this.LogMessageCreator = logMessageCreator;
        }

        /// <summary>
        /// Throws StargateException when the output or chunk is missing, or when neither a chunk id
        /// nor a chunk name is given; otherwise the reply carries the baked count.
        /// </summary>
        public async Task<BakeDataReplyDto> Handle(BakeDataCommandDto data)
        {
            // Write log message
            using (this.LogMessageCreator.Create("BAKE_DATA", data, false))
            {
                // Make sure that we are logged in
                await facade.TalvoNor.Login();

                // The context is looked up in the cache by model id and is reused by both the
                // compute call and the asset lookup below.
                IGeometryBackendContext ctx = await facade.GeometryBackendContextCache.GetContextAsync(data.Model.Id);

                // Compute all parameters
                var computationResult = await facade.GeometryBackendClient.ComputeOutputs(ctx, data.Parameters);

                // Bake sdTF chunk
                var outputs = computationResult.ResultDto.Outputs;
                // Checking first means a missing output gives a StargateException naming the model
                // instead of a dictionary lookup error.
                if (!outputs.ContainsKey(data.Output.Id))
                    throw new StargateException($"An output with id {data.Output.Id} does not exist for model {data.Model.Id}.");
                var output = outputs[data.Output.Id];
                bool hasChunkId = false;
                bool hasChunkName = false;
                // A chunk id wins over a name when both are set, and the final branch throws, so
                // exactly one of the two flags is true after this block.
                if (!string.IsNullOrEmpty(data.Output.Chunk?.Id))
                {
                    // This checks the chunk list in the computed output's metadata; the chunks in
                    // the downloaded asset are checked again below and can fail separately.
                    if (!output.Chunks.Any(x => x.Id == data.Output.Chunk.Id))
                        throw new StargateException($"Chunk id '{data.Output.Chunk.Id}' not found in output '{data.Output.Id}'.");
                    hasChunkId = true;
                }
                else if (!string.IsNullOrEmpty(data.Output.Chunk?.Name))
                {
                    if (!output.Chunks.Any(x => x.Name == data.Output.Chunk.Name))
                        throw new StargateException($"Chunk name '{data.Output.Chunk.Name}' not found in output '{data.Output.Id}'.");
                    hasChunkName = true;
                }
                else
                {
                    throw new StargateException("Baking of all chunks not implemented yet. Please specify a chunk id or name.");
                }

                var assets = facade.GeometryBackendClient.GetAllOutputAssetsForFormat(ctx, computationResult, "sdtf");
                // Only the first sdtf asset whose output id matches is used.
                var outputAssetWithSdtf = assets.FirstOrDefault(i => i.OutputId == data.Output.Id);
                var stream = await outputAssetWithSdtf.GetStream();
                // Get the chunk from the stream
                var chunkWrappers = facade.SdtfUtils.CreateChunkWrappers(new togIO::Stream[] { stream });
                ElviDex.Public.SdDtf.Util.IChunkWrapper chosenChunkWrapper = null;
                if (hasChunkId)
                    chosenChunkWrapper = chunkWrappers.FirstOrDefault(x => x.Id == data.Output.Chunk.Id);
                else if (hasChunkName)
                    chosenChunkWrapper = chunkWrappers.FirstOrDefault(x => x.Name == data.Output.Chunk.Name);
                // One flag is always set by this point, so a missing wrapper always ends in one of
                // the two exceptions below.
                if (chosenChunkWrapper == null)
                {
                    if (hasChunkId)
                        throw new StargateException($"Chunk id {data.Output.Chunk.Id} not found in the sdTF asset for output {outputAssetWithSdtf.OutputId} version {output.Version}.");
                    if (hasChunkName)
                        throw new StargateException($"Chunk name {data.Output.Chunk.Name} not found in the sdTF asset for output {outputAssetWithSdtf.OutputId} version {output.Version}.");
                }

                // Use the platform pipeline to bake the chunk
                chosenChunkWrapper.TryGetValues<object>(out var objects);
                // A chunk with no values is reported as a success with count zero, and the
                // pipeline is not called.
                if (objects.Count() == 0)
                    return new BakeDataReplyDto()
                    {
                        Info = new BakeDataInfoReplyDto()
                        {
                            Count = 0,
                            Result = BakeDataResultEnum.Success,
                        },
                    };

                var platformPipelineDataCollection = facade.PlatformPipeline.ComponentFactory.CreatePlatformPipelineDataCollectionUntyped();
                // Counts the items added so that a partial bake can be detected by comparing it
                // with the pipeline's count.
                int numItemsToBake = 0;
                // Add the hyper objects to the collection
                foreach (var hyper in objects)
                {
                    platformPipelineDataCollection.Add(hyper.Value, hyper.Attributes);
                    ++numItemsToBake;
                }

                // Find hint
                var chunk = chosenChunkWrapper.Chunk;
                var hint = chunk.TypeHint;

                // Create context
                var structure = ElviDex.Public.Model.ParamDataStructure.Unknown;
                // Structure and type code stay Unknown, and the runtime type of the first value is
                // passed to the context instead.
                var type = ElviDex.Public.Model.ParamTypeCodes.Unknown;
                var inclusionSettings = facade.SdCommonComponentsFactory.CreateAttributeInclusionSettings();
                inclusionSettings.Layer = true;
                inclusionSettings.NestedLayer = true;
                inclusionSettings.Material = true;
                inclusionSettings.Name = true;
                inclusionSettings.ObjectColor = true;
                inclusionSettings.PlotColor = true;
                inclusionSettings.PlotWeight = true;
                inclusionSettings.UserText = true;
                inclusionSettings.UserTextPriority = false;
                // objects is non-empty here because of the early return above, so First cannot
                // throw.
                var t = objects.First().Value.GetType();
                // new Guid parses the wrapper id and throws FormatException if it is not a valid
                // GUID string.
                var platformPipelineDataContext = facade.PlatformPipeline.ComponentFactory.CreateContext(structure, inclusionSettings, chunk.Name, new Guid(chosenChunkWrapper.Id), type, t);

                // Bake it
                var bakeResult = facade.PlatformPipeline.Bake(platformPipelineDataCollection, platformPipelineDataContext);

                // Check numbers
                if (bakeResult.NumItems == 0)
                {
                    // The pipeline's message is kept and gets a separating space if it doesn't
                    // already end with one, then a summary; for example "Layer missing." becomes
                    // "Layer missing. No items could be baked." and the result is Failure.
                    string msg = bakeResult.Message ?? "";
                    if (msg.Length > 0 && msg.Last() != ' ')
                        msg += " ";
                    msg += $"No items could be baked.";
                    return Reply(BakeDataResultEnum.Failure, 0, msg);
                }
                // A partial bake still counts as Success; for example, 3 of 5 baked gives count 3
                // and a message ending in "3 out of 5 items could be baked."
                if (bakeResult.NumItems < numItemsToBake)
                {
                    string msg = bakeResult.Message ?? "";
                    if (msg.Length > 0 && msg.Last() != ' ')
                        msg += " ";
                    msg += $"{bakeResult.NumItems} out of {numItemsToBake} items could be baked.";
                    return Reply(BakeDataResultEnum.Success, bakeResult.NumItems, msg);
                }

                // Reply
                return Reply(BakeDataResultEnum.Success, bakeResult.NumItems, bakeResult.Message);
            }
        }

        /// <summary>
        /// Builds the reply. When only the result is given, the count defaults to zero and the
        /// message to null.
        /// </summary>
        private BakeDataReplyDto Reply(BakeDataResultEnum result, int bakedItems = 0, string message = null)
        {
            var data = new BakeDataReplyDto();
            data.Info = new BakeDataInfoReplyDto()
            {
                Count = bakedItems,
                Result = result,
                Message = message,
            };

            return data;
        }
    }
}
