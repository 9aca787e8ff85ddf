/*
 * Runs computations of a remote geometry model from a Grasshopper component and maps the model's
 * parameters and output chunks onto the component's own inputs and outputs. On the first solve
 * that receives a model identifier, it fetches a session context and adds one input per model
 * parameter and one output per output chunk. It records both index mappings in two JSON objects
 * and stores the model id. Later solves gather the mapped inputs, upload them, compute, and route
 * the returned sdtf chunks to outputs by chunk id. The clients are resolved lazily and
 * authentication is checked before every context lookup, while the mappings and model id persist
 * through Read and Write so a saved document keeps its wiring.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using GH_IO.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CyroNor.Properties;
using ElviDex.Public.Grasshopper.SdDtf.Util;
using ElviDex.Public.SdDtf.Util;
using ElviDex.SDK.Authentication;
using ElviDex.SDK.GeometryBackend;
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.PlatformBackend;
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDex.SDK.Util;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace CyroNor
{
    /// <summary>
    /// Implements the variable-parameter interface only to allow parameters to be added in code;
    /// every user-facing insert or remove callback declines.
    /// </summary>
    public class ElviDexComputationComponent : GH_Component, IGH_VariableParameterComponent
    {
        #region SDK Client
        // Client ID to authenticate with ElviDex platform.
        private static string ClientId = "YOUR_CLIENT_ID";

        // Resolved from the DI container.
        private ISdkEnvironment SdkEnvironment;
        private IAuthenticationClient AuthenticationClient;
        private IPlatformClient PlatformClient;
        private IGeometryBackendClient GeometryBackendClient;

        /// <summary>
        /// Reads stored credentials from the SDK registry under a fixed client name and throws with
        /// login instructions if either value is missing; it is reached only when a token refresh
        /// reports an expired or missing refresh token.
        /// </summary>
        private async Task Authenticate()
        {
            var uiClientName = "ElviDexRemote";

            // Check if registry contains authentication info.
            var username = SdkEnvironment.GetSdkRegistryKeyValueAsString(uiClientName, "username");
            var password = SdkEnvironment.GetSdkRegistryKeyValueAsString(uiClientName, "password");

            if (username == null || password == null)
                throw new Exception("Please log in using the ElviDex Rhino Client (Rhino command \"ElviDex\").");

            await PlatformClient.AuthenticationClient.Authenticate(username, password);
        }

        /// <summary>
        /// Each client is resolved once and kept in a field for later calls. A token is then
        /// ensured by trying a refresh first and a full login only when the refresh fails.
        /// Exceptions other than the two caught refresh errors propagate to the caller.
        /// </summary>
        private async Task<IPlatformClient> InitPlatformClientAsync()
        {
            // Create injector instances if not done so already
            if (SdkEnvironment == null)
                SdkEnvironment = CyroNorContainer.Container.Resolve<ISdkEnvironment>();
            if (AuthenticationClient == null)
            {
                // The platform client is resolved with this authentication client as its
                // constructor argument, so the two are always created together as a pair.
                AuthenticationClient = CyroNorContainer.Container.Resolve<IAuthenticationClient>(new { clientId = ClientId });
                PlatformClient = CyroNorContainer.Container.Resolve<IPlatformClient>(new { authClient = AuthenticationClient });
            }

            if (GeometryBackendClient == null)
                GeometryBackendClient = CyroNorContainer.Container.Resolve<IGeometryBackendClient>();

            // Check if initial token and refresh tokens have expired.
            if (AuthenticationClient.IsLatestSuccessResponseExpired())
            {
                // The flag lets the login run after the catch blocks, so any exception from
                // Authenticate is not raised from inside a handler.
                var tryToAuthenticate = false;
                try
                {
                    await AuthenticationClient.RefreshToken();
                }
                catch (AuthenticationRefreshTokenExpiredError)
                {
                    // Ignore
                    tryToAuthenticate = true;
                }
                catch (AuthenticationRefreshTokenMissingError)
                {
                    // Ignore
                    tryToAuthenticate = true;
                }

                if (tryToAuthenticate)
                {
                    await Authenticate();
                }
            }

            // Check again if initial token and refresh tokens have expired.
            if (AuthenticationClient.IsLatestSuccessResponseExpired())
            {
                throw new Exception("Failed to authenticate to ElviDex.");
            }

            return PlatformClient;
        }

        /// <summary>
        /// Blocking wrapper so synchronous Grasshopper callbacks can use the async initialization.
        /// </summary>
        private IPlatformClient InitPlatformClient()
        {
            return AsyncHelper.RunSync(() => InitPlatformClientAsync());
        }

        /// <summary>
        /// Caches one session context per model id for the lifetime of this component instance;
        /// entries are never removed.
        /// </summary>
        private Dictionary<string, IGeometryBackendContext> MapModelIdToContext = new Dictionary<string, IGeometryBackendContext>();

        /// <summary>
        /// InitPlatformClient runs on every call, so authentication is checked even when a cached
        /// context is returned.
        /// </summary>
        private IGeometryBackendContext GetContext(string modelId)
        {
            InitPlatformClient();

            if (!MapModelIdToContext.ContainsKey(modelId))
            {
                MapModelIdToContext[modelId] = AsyncHelper.RunSync(() => GeometryBackendClient.GetSessionContext(modelId, PlatformClient, null));
            }

            return MapModelIdToContext[modelId];
        }
        #endregion

        #region Model input/outputs
        /// <summary>
        /// Positions of the two fixed inputs; they are registered first, so they are 0 and 1 and
        /// every model input follows them.
        /// </summary>
        private int _idxModelIdParam;
        private int _idxActiveParam;
        /// <summary>
        /// An empty value means the model inputs and outputs have not been inserted yet; it is set
        /// at the end of InsertParameters or restored by Read.
        /// </summary>
        private string ModelId;

        /// <summary>
        /// Keys are input indexes written as strings and values are model parameter ids; for
        /// example, the first model parameter maps from "2".
        /// </summary>
        private Newtonsoft.Json.Linq.JObject MapInputParamIndexToParameterId = new Newtonsoft.Json.Linq.JObject();
        /// <summary>
        /// Maps in the opposite direction: output chunk id to output index stored as a string,
        /// looked up when computed chunks arrive.
        /// </summary>
        private Newtonsoft.Json.Linq.JObject MapOutputChunkIdToParamIndex = new Newtonsoft.Json.Linq.JObject();
        #endregion

        public ElviDexComputationComponent() : base("Computation (beta)", "Computation", "Run computations of a ElviDex model.", "ElviDex", "Remote")
        { }

        public override GH_Exposure Exposure => CyroNorContainer.ExposeBetaFeatures ? GH_Exposure.primary : GH_Exposure.hidden;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // The model id input is optional, so a missing value produces the warning in
            // SolveInstance rather than the default missing-input error; Active defaults to true.
            _idxModelIdParam = pManager.AddTextParameter("Model identifier", "ID", "Input a link to the model, or its id, slug, or guid.", GH_ParamAccess.item);
            pManager[_idxModelIdParam].Optional = true;
            _idxActiveParam = pManager.AddBooleanParameter("Active", "ON", "Set this to false to disable computations.", GH_ParamAccess.item, true);
            pManager[_idxModelIdParam].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Not implemented
        }

        /// <summary>
        /// Works in two phases: the first solve with a model id only inserts parameters and
        /// schedules a new solution, and later solves perform the computation.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Reset component message.
            Message = "";

            // Get model ID parameter from input.
            GH_String ghString = null;
            if (!DA.GetData(_idxModelIdParam, ref ghString))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Please input a link to the model, or its id, slug, or guid.");
                return;
            }

            string modelId = ghString.Value;

            // Model id can be set to either a link to the live preview, or only the id/slug/guid.
            modelId = (modelId.LastIndexOf('/') >= 0 ? modelId.Substring(modelId.LastIndexOf('/') + 1) : modelId);

            // Check if model id parameter has already been set before.
            if (!String.IsNullOrEmpty(ModelId))
            {
                // A different id only raises a remark; the inputs, outputs and mappings built for
                // the first model stay in place.
                if (ModelId != modelId) 
                { 
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, $"Model id {ModelId} has already been set and inputs/outputs have been instantiated.\nUsing another model id might result in component inputs/outputs being ignored.\nCreate a new instance of this component to make sure all model inputs/outputs have matching component inputs/outputs."); 
                }

                var context = GetContext(modelId);

                // Get "Active" parameter from input.
                var active = true;
                GH_Boolean ghActive = null;
                // When Active has no data, computations still run.
                if (DA.GetData(_idxActiveParam, ref ghActive))
                {
                    active = ghActive.Value;
                }

                if (active)
                {
                    ComputeOutput(DA, context);
                }
            }
            else
            { 
                // No outputs are set in this solve; the document expiry inside InsertParameters
                // triggers the next solve, which computes.
                InsertParameters(modelId); 
                AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, "Inputs and outputs have been added to the component, please recompute a solution."); 
                return; 
            }
        }

        /// <summary>
        /// Restores the model id and both mappings before base.Read restores the registered
        /// parameters themselves; an absent item leaves the field as it was.
        /// </summary>
        public override bool Read(GH_IReader reader)
        {
            if (reader.ItemExists("ModelId"))
                ModelId = reader.GetString("ModelId");

            if (reader.ItemExists("MapInputParamIndexToParameterId"))
            {
                var json = reader.GetString("MapInputParamIndexToParameterId");
                MapInputParamIndexToParameterId = JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JObject>(json);
            }

            if (reader.ItemExists("MapOutputChunkIdToParamIndex"))
            {
                var json = reader.GetString("MapOutputChunkIdToParamIndex");
                MapOutputChunkIdToParamIndex = JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JObject>(json);
            }

            return base.Read(reader);
        }

        /// <summary>
        /// Fields are written only when non-empty, so a component that never inserted parameters
        /// stores nothing extra.
        /// </summary>
        public override bool Write(GH_IWriter writer)
        {
            if (!String.IsNullOrEmpty(ModelId))
                writer.SetString("ModelId", ModelId);

            if (MapInputParamIndexToParameterId.Count > 0)
            {
                var json = JsonConvert.SerializeObject(MapInputParamIndexToParameterId, Formatting.None);
                writer.SetString("MapInputParamIndexToParameterId", json);
            }

            if (MapOutputChunkIdToParamIndex.Count > 0)
            {
                var json = JsonConvert.SerializeObject(MapOutputChunkIdToParamIndex, Formatting.None);
                writer.SetString("MapOutputChunkIdToParamIndex", json);
            }

            return base.Write(writer);
        }

        /// <summary>
        /// This and the following callbacks all decline or return null, so parameters cannot be
        /// added or removed from the canvas.
        /// </summary>
        public bool CanInsertParameter(GH_ParameterSide side, int index)
        {
            // Not implemented
            return false;
        }

        public bool CanRemoveParameter(GH_ParameterSide side, int index)
        {
            // Not implemented
            return false;
        }

        public IGH_Param CreateParameter(GH_ParameterSide side, int index)
        {
            // Not implemented
            return null;
        }

        public bool DestroyParameter(GH_ParameterSide side, int index)
        {
            // Not implemented
            return false;
        }

        public void VariableParameterMaintenance()
        {
            // Not used
        }

        /// <summary>
        /// Parameters and outputs are sorted by Order with null treated as 0, and OrderBy is stable
        /// so ties keep dictionary order. Items for which CreateGhParameter returns null get no
        /// parameter and no mapping entry.
        /// </summary>
        private void InsertParameters(string modelId)
        {
            var context = GetContext(modelId);

            if (context.ModelData.Parameters != null)
            {
                foreach (var param in context.ModelData.Parameters.Values.OrderBy(p => p.Order ?? 0))
                {
                    var ghParam = CyroNorContainer.SdGhParamUtils.CreateGhParameter(param, false);
                    if (ghParam != null)
                    {
                        ghParam.Optional = true;

                        Params.RegisterInputParam(ghParam);
                        // The index is read right after registration, so it is the new parameter's
                        // position; JObject.Add throws on a key that already exists.
                        MapInputParamIndexToParameterId.Add((Params.Input.Count - 1).ToString(), param.Id);
                    }
                }
            }

            if (context.ModelData.Outputs != null)
            {
                // Flattens the chunks of every output in output order; an output with null Chunks
                // contributes none.
                foreach (var chunk in context.ModelData.Outputs.Values.OrderBy(o => o.Order ?? 0).SelectMany(o => o.Chunks == null ? new List<GeometryBackendOutputChunkDto>() : o.Chunks))
                {
                    var ghParam = CyroNorContainer.SdGhParamUtils.CreateGhParameter(chunk);
                    if (ghParam != null)
                    {
                        Params.RegisterOutputParam(ghParam);
                        // A chunk id that repeats across outputs makes this Add throw, which stops
                        // the insertion partway.
                        MapOutputChunkIdToParamIndex.Add(chunk.Id, (Params.Output.Count - 1).ToString());
                    }
                }
            }

            // Announces the new layout, then expires the whole document so a fresh solution runs
            // against the new parameters.
            Params.OnParametersChanged();
            OnPingDocument().ExpireSolution();

            ModelId = modelId;
        }

        /// <summary>
        /// Builds one parameter data item per mapped input, uploads sdtf assets, computes,
        /// downloads the sdtf output assets and writes each chunk to its mapped output.
        /// </summary>
        private void ComputeOutput(IGH_DataAccess DA, IGeometryBackendContext context)
        {
            // Apply inputs to model (if any).
            var parameterData = new List<IParameterData>();
            foreach (var kv in MapInputParamIndexToParameterId)
            {
                var paramIndex = Convert.ToInt32(kv.Key);
                // Stored indexes can exceed the current inputs, for example after loading a
                // changed file; that case stops the solve with an exception.
                if (this.Params.Input.Count <= paramIndex) { throw new Exception($"Could not find component input parameter with index {paramIndex}"); }

                var ghParam = this.Params.Input[paramIndex];
                var paramId = kv.Value.ToString();

                // Parameter ids that are absent from the current context's model are reported and
                // skipped, not sent.
                if (!context.ModelData.Parameters.ContainsKey(paramId))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Ignoring component input " + ghParam.Name + ", could not find a matching model parameter");
                    continue;
                }

                var paramDto = context.ModelData.Parameters[paramId];
                var structure = CyroNorContainer.SdGhParamUtils.GetInputDataAsStructure(DA, paramIndex, ghParam);

                // A null structure leaves the parameter out of the request entirely.
                if (structure != null)
                {
                    // Types requiring sdtf send the whole data structure; all other types send
                    // only the first item of the tree, cast to object.
                    if (CyroNorContainer.GeometryBackendUtil.ParameterTypeRequiresSdtf(paramDto.Type))
                    {
                        // SDT parameter types.
                        var data = CyroNorContainer.GeometryBackendUtil.CreateParameterData(paramDto, structure);
                        parameterData.Add(data);
                    }
                    else
                    {
                        // Non SDT parameter types.
                        var goo = structure.AllData(true).FirstOrDefault();
                        if (goo != null && goo.CastTo<object>(out var value))
                        {
                            var data = CyroNorContainer.GeometryBackendUtil.CreateParameterData(paramDto, value);
                            parameterData.Add(data);
                        }
                    }
                }
            }

            // The upload returns the prepared data that the compute call must receive in place of
            // the raw list.
            var preparedParameterData = AsyncHelper.RunSync(() => context.GeometryBackendClient.UploadSdtfAsset(context, parameterData));

            // Get GH geometry model
            var timeInput = DateTime.UtcNow;
            var output = AsyncHelper.RunSync(() => context.GeometryBackendClient.ComputeOutputs(context, preparedParameterData));
            var timeComputation = DateTime.UtcNow - timeInput;
            Message = $"{timeComputation.TotalMilliseconds}msec";

            var assets = context.GeometryBackendClient.GetAllOutputAssetsForFormat(context, output, "sdtf");
            // Streams are fetched concurrently, and WhenAll returns them in the same order as the
            // assets.
            var streams = AsyncHelper.RunSync(() => Task.WhenAll(assets.Select(async asset => await asset.GetStream())));

            // Create chunk wrappers from output streams.
            var chunkWrappers = CyroNorContainer.SdtfUtils.CreateChunkWrappers(streams);
            foreach (var chunkWrapper in chunkWrappers)
            {
                // Chunks with ids missing from the map are reported and skipped.
                if (MapOutputChunkIdToParamIndex.TryGetValue(chunkWrapper.Id, out var paramIndex))
                {
                    // The index was stored as a string token and is converted to an integer here.
                    var paramIndexInt = paramIndex.Value<int>();
                    if (Params.Output.Count <= paramIndexInt) { throw new Exception($"Could not find component output parameter with index {paramIndexInt}"); }

                    var ghData = CyroNorContainer.GhStructureToSdDtfAssetConverter.ExtractChunkData(chunkWrapper.Chunk);
                    DA.SetDataTree(paramIndexInt, ghData.GH_Structure);
                }
                else
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, $"Ignoring model output chunk {chunkWrapper.Id}, could not find a matching component output");
                    continue;
                }
            }
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override Bitmap Icon => Resources.sd_icon_24x24;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("F4ABF0C7-752B-4853-AD9F-D78D24C94E81");
    }
}
