/*
 * Shows the outputs stored in a saved state as Grasshopper outputs, creating one output parameter
 * per output chunk the first time results arrive. The pre-solve pass reads the saved state input
 * and schedules an asynchronous fetch of its output chunks. When results come back, SetOutputData
 * either registers the missing output parameters and restarts the solution, or copies each chunk's
 * data tree into the output whose index is recorded for that chunk id. That chunk-id-to-index map
 * and the model id are written to the document, so a reloaded component keeps its outputs and
 * wiring. Files using the older "outputs" key get the map rebuilt from result order instead of
 * adding parameters again.
 */
using Grasshopper.Kernel;
using GH_IO.Serialization;
using CyroNor.Common;
using CyroNor.Component.TaskCapable;
using CyroNor.Models;
using CyroNor.Parameters;
using CyroNor.Service;
using CyroNor.Service.Interfaces;
using Grasshopper.Kernel.Data;
using CyroNor.Goo;
using ElviDex.Public.Grasshopper.SdDtf;
using ElviDex.Public.Grasshopper.SdDtf.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using ElviDex.Public.SdDtf.Util;
using System.Text;

namespace CyroNor.Component.TaskCapable
{
    /// <summary>
    /// Outputs are created only by code, from the fetched chunks; the
    /// IGH_VariableParameterComponent members below refuse every user insertion or removal.
    /// </summary>
    public class ElviDexSavedStateOutputsComponent : ElviDexTaskCapableComponentBase<IEnumerable<Dto.OutputChunkDto>>, IGH_VariableParameterComponent
    {
        private const string SERIALIZE_MODEL_ID = "model_id";

        /// <summary>
        /// Only read, never written: its presence marks a document in the older format, and after
        /// the next save only the JSON key remains.
        /// </summary>
        private const string SERIALIZE_OUTPUT_IDS = "outputs";
        private const string SERIALIZE_OUTPUT_IDS_JSON = "outputs_json";

        private readonly ISdGhSavedStateService savedStateService;
        /// <summary>
        /// Maps a chunk id to the index of the output parameter that shows it; an empty map means
        /// outputs still have to be created.
        /// </summary>
        private Dictionary<string, int> chunkdIdOutputParamIndexDict = new Dictionary<string, int>();

        /// <summary>
        /// Set by Read when the older key is found, so the next InsertParameters only rebuilds the
        /// map and does not register parameters.
        /// </summary>
        private bool convertSerialization = false;

        /// <summary>
        /// Stays -1 until RegisterInputParams stores the index returned by the manager.
        /// </summary>
        private int idxSavedStateInput = -1;

        /// <summary>
        /// The backend model id of the last saved state read; used to warn when a saved state of a
        /// different model is connected.
        /// </summary>
        private string modelId;

        public ElviDexSavedStateOutputsComponent() : base(
            "Saved State Outputs",
            "StateOutputs",
            "List the outputs and their values associated with a ElviDex Saved State. Local use only!",
            "ElviDex",
            "Client plugin")
        {
            // Resolved once per instance from the shared container and used for every fetch.
            savedStateService = CyroNorContainer.Container.Resolve<ISdGhSavedStateService>();
        }

        public override Guid ComponentGuid => Guid.Parse("{7ce62b44-93ef-4968-a215-64bd1ba1cff3}");

        protected override System.Drawing.Bitmap Icon => Properties.Resources.saved_state_outputs;

        public bool CanInsertParameter(GH_ParameterSide side, int index)
        {
            return false;
        }

        public bool CanRemoveParameter(GH_ParameterSide side, int index)
        {
            return false;
        }

        public IGH_Param CreateParameter(GH_ParameterSide side, int index)
        {
            return null;
        }

        public bool DestroyParameter(GH_ParameterSide side, int index)
        {
            return false;
        }

        /// <summary>
        /// Nothing to repair here, because parameters never change through the variable parameter
        /// UI.
        /// </summary>
        public void VariableParameterMaintenance()
        {
        }

        public override bool Read(GH_IReader reader)
        {
            if (reader.ItemExists(SERIALIZE_MODEL_ID)) modelId = reader.GetString(SERIALIZE_MODEL_ID);
            if (reader.ItemExists(SERIALIZE_OUTPUT_IDS_JSON))
            {
                var data = reader.GetString(SERIALIZE_OUTPUT_IDS_JSON);
                chunkdIdOutputParamIndexDict = CyroNorUtil.DeserializeFromJson<Dictionary<string, int>>(data);
            }
            // Only sets the flag; the map is rebuilt when the next results arrive.
            if (reader.ItemExists(SERIALIZE_OUTPUT_IDS)) convertSerialization = true;
            return base.Read(reader);
        }

        public override bool Write(GH_IWriter writer)
        {
            if (modelId != null) writer.SetString(SERIALIZE_MODEL_ID, modelId);
            // An empty map is not written, so a reloaded component without outputs creates them on
            // its first result.
            if (chunkdIdOutputParamIndexDict.Any())
            {
                string json = CyroNorUtil.SerializeToJson(chunkdIdOutputParamIndexDict);
                writer.SetString(SERIALIZE_OUTPUT_IDS_JSON, json);
            }

            return base.Write(writer);
        }

        protected override void PresolveInstance(IGH_DataAccess DA)
        {
            // Without a valid input no task is scheduled, and the base class falls through to its
            // synchronous fallback.
            if (!TryGetSavedStateInput(DA, out ElviDexSavedState savedState)) return;
            ScheduleTask(() => savedStateService.GetOutputChunksAsync(savedState));
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            idxSavedStateInput = pManager.AddParameter(new ElviDexSavedStateParameter(),
                "Saved State", "S", "Saved State to list inputs from.", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // this outputs are backend specific and thus will be dynamically added in SetOutputData
        }

        protected override void SetOutputData(IGH_DataAccess DA, IEnumerable<Dto.OutputChunkDto> result)
        {
            // A true result means parameters or the map were changed, so this pass does not set
            // data.
            if (InsertParameters(result))
            {
                // Expires the solution and aborts this one so the new outputs get a fresh solve in
                // which the map is used to fill them.
                ExpireSolution(true);
                DA.AbortComponentSolution();
            }
            else
            {
                AddValuesToOutputParameters(DA, result);
            }
        }

        private void AddValuesToOutputParameters(IGH_DataAccess DA, IEnumerable<Dto.OutputChunkDto> result)
        {
            List<int> visitedParams = new List<int>();
            foreach (var outputChunkDto in result)
            {
                // A chunk with no recorded output, for example one added to the model after the
                // outputs were created, only raises a warning.
                if (!chunkdIdOutputParamIndexDict.ContainsKey(outputChunkDto.ChunkDto.Id))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No component output found for output chunk " + outputChunkDto.ChunkDto.Name);
                    continue;
                }

                var outIdx = chunkdIdOutputParamIndexDict[outputChunkDto.ChunkDto.Id];
                // The index is marked visited even when the chunk wrapper is null, so that output
                // gets no data and no missing-chunk warning either.
                visitedParams.Add(outIdx);
                try
                {
                    IChunkWrapper chunk = outputChunkDto.ChunkWrapper;
                    if (chunk != null)
                    {
                        IGhSdDtfChunkData chunkData = facade.GhStructureToSdtfAssetConverter.ExtractChunkData(chunk.Chunk);
                        DA.SetDataTree(outIdx, facade.SdGhTreeUtils.AppendIndexToPaths(DA.Iteration,
                            chunkData.GH_Structure));
                    }
                }
                catch (Exception e)
                {
                    string message = $"Failed to set data for output \"{outputChunkDto.ChunkDto.Name}\": {e.Message}";
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, message);
                }
            }

            // Every output no chunk mapped to is reported; with outputs 0, 1 and 2 and chunks
            // mapped to 0 and 2, only output 1 gets a warning.
            for (var i = 0; i < Params.Output.Count; i++)
            {
                if (visitedParams.Contains(i)) continue;
                var outputParam = Params.Output[i];
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Model does not contain a matching output chunk for component output {outputParam.Name}");
            }
        }

        private bool InsertParameters(IEnumerable<Dto.OutputChunkDto> result)
        {
            // Once the map is filled and no conversion is pending, parameters are left as they are
            // and the caller sets data.
            if (chunkdIdOutputParamIndexDict.Count > 0 && !convertSerialization) return false;

            int index = 0;
            foreach (var outputChunkDto in result)
            {
                var dto = outputChunkDto.ChunkDto;
                var param = facade.SdGhParamUtilsExt.CreateGhParameter(dto);
                // Chunks for which no parameter can be created are skipped; during conversion they
                // also do not advance the index.
                if (param == null) continue;

                if (convertSerialization)
                {
                    // We are not adding a new param to the component params when converting serialization.
                    // Instead, we only need to update the dictionary of param indices.
                    chunkdIdOutputParamIndexDict.Add(dto.Id, index++);
                }
                else if (Params.RegisterOutputParam(param))
                {
                    // The index is read back from the output list rather than counted, so it
                    // matches where the parameter was actually registered.
                    chunkdIdOutputParamIndexDict.Add(dto.Id, Params.Output.IndexOf(param));
                }
            }

            // Conversion pairs chunks with existing outputs by position, so a count mismatch means
            // the pairing cannot be trusted.
            if (convertSerialization && chunkdIdOutputParamIndexDict.Count != Params.Output.Count())
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Error when converting serialization from previous format. Please delete and add the component again to work around this.");
            }

            // Reset after the first rebuild, so later results take the normal path through the
            // map.
            convertSerialization = false;
            Params.OnParametersChanged();

            AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, "Outputs have been added to the component.");
            // Always returns true here, even when the result was empty and nothing was added.
            return true;
        }

        private bool TryGetSavedStateInput(IGH_DataAccess DA, out ElviDexSavedState savedState)
        {
            savedState = null;
            ElviDexSavedStateGoo goo = null;
            // A missing value and an invalid value both end the pass with the same error message.
            if (!DA.GetData(idxSavedStateInput, ref goo))
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid saved state value.");
                return false;
            }

            if (!goo.IsValid)
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid saved state value.");
                return false;
            }

            savedState = goo.Value;

            // The warning is raised only when a model id was already recorded and differs; an
            // empty recorded id never warns.
            if (!string.IsNullOrEmpty(modelId) && modelId != savedState.PlatformBackendModelId)
            {
                StringBuilder messageBuilder =
                    new StringBuilder("Model " + modelId + " has already been set and outputs have been instantiated. ");
                messageBuilder.AppendLine("Using a saved state of another model might result in component outputs being ignored. ");
                messageBuilder.AppendLine("Create a new instance of this component to make sure all saved state outputs have matching component outputs. ");
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, messageBuilder.ToString());
            }

            // Overwritten after the warning, so the warning appears only on the first solve after
            // switching models.
            modelId = savedState.PlatformBackendModelId;
            return true;
        }

        public override void BakeGeometry(Rhino.RhinoDoc doc, List<Guid> obj_ids)
        {
            // The shorter overload bakes with the document's default attributes through the
            // overload below.
            Rhino.DocObjects.ObjectAttributes att = doc.CreateDefaultAttributes();
            BakeGeometry(doc, att, obj_ids);
        }

        public override void BakeGeometry(Rhino.RhinoDoc doc, Rhino.DocObjects.ObjectAttributes att,
            List<Guid> obj_ids)
        {
            // Every output parameter is passed to the baking helper, including outputs that
            // received no data.
            foreach (var param in Params.Output)
                facade.GhBaking.BakeGeometry(param, doc, att, obj_ids);
        }
    }
}
