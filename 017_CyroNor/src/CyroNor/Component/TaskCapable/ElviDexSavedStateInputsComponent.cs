/*
 * Exposes the input values stored in a saved state as outputs created at run time.
 * PresolveInstance reads the saved state and schedules the service call that fetches its input
 * parameters, and SetOutputData receives them. On the first result, InsertParameters registers one
 * tree-access output per parameter definition and records a map from parameter id to output index.
 * The solution is then expired and aborted, so a fresh solve fills the new outputs through
 * AddValuesToOutputParameters. The map and the last model id are written with the document and
 * read back, so reopened files skip output creation; a file with only the older outputs key has
 * its map rebuilt by position.
 */
using Grasshopper.Kernel;
using Rhino.DocObjects;
using Rhino;
using CyroNor.Common;
using CyroNor.Dto;
using CyroNor.Goo;
using CyroNor.Parameters;
using CyroNor.Service.Interfaces;
using ElviDex.Public.SdDtf.Util;
using ElviDex.SDK.GeometryBackend.DTO;
using System;
using System.Collections.Generic;
using CyroNor.Models;
using CyroNor.Properties;
using System.Linq;
using System.Text;
using Grasshopper.Kernel.Parameters;
using BrepParam = Grasshopper.Kernel.Parameters.Param_Brep;
using MeshParam = Grasshopper.Kernel.Parameters.Param_Mesh;
using CurveParam = Grasshopper.Kernel.Parameters.Param_Curve;
using PointParam = Grasshopper.Kernel.Parameters.Param_Point;
using FileParam = Grasshopper.Kernel.Parameters.Param_FilePath;
using ColorParam = Grasshopper.Kernel.Parameters.Param_Colour;
using LineParam = Grasshopper.Kernel.Parameters.Param_Line;
using NumberParam = Grasshopper.Kernel.Parameters.Param_Number;
using StringParam = Grasshopper.Kernel.Parameters.Param_String;
using IntParam = Grasshopper.Kernel.Parameters.Param_Integer;
using MaterialParam = Grasshopper.Kernel.Parameters.Param_Material;
using System.Drawing;

namespace CyroNor.Component.TaskCapable
{
    public class ElviDexSavedStateInputsComponent : ElviDexTaskCapableComponentBase<IEnumerable<InputParameterDto>>, IGH_VariableParameterComponent
    {
        // Serialization
        private const string SERIALIZE_MODEL_ID = @"model_id";
        /// <summary>
        /// Key from the older serialization format. Read only checks whether it exists, which flags
        /// that the map must be rebuilt; its value is never read.
        /// </summary>
        private const string SERIALIZE_OUTPUTS_IDS = @"outputs";
        /// <summary>
        /// Holds the JSON form of parameterIdOutputParamIndexDict, the only form Write emits.
        /// </summary>
        private const string SERIALIZE_OUTPUTS_IDS_JSON = @"outputs_json";

        private readonly ISdGhSavedStateService savedStateService;
        /// <summary>
        /// Model id of the last accepted saved state. It is persisted so TryGetSavedStateInput can
        /// warn when a state from another model arrives after outputs exist.
        /// </summary>
        private string modelId;
        /// <summary>
        /// Set by Read when the legacy key exists, and cleared by InsertParameters after the map
        /// has been rebuilt.
        /// </summary>
        private bool convertSerialization = false;

        #region Input and output variables


        // Input
        private int idxSavedStateInput = -1;
        // Output
        // parameter id - output param index
        private Dictionary<string, int> parameterIdOutputParamIndexDict = new Dictionary<string, int>();

        #endregion

        #region Component constructor and registration

        public ElviDexSavedStateInputsComponent()
          : base("Saved State Inputs", "StateInputs",
              "List the inputs and their values associated with a ElviDex Saved State. Local use only!",
                "ElviDex", "Client plugin")
        {
            savedStateService = CyroNorContainer.Container.Resolve<ISdGhSavedStateService>();
        }

        public override Guid ComponentGuid =>
            new Guid("b934c357-28ab-483b-a6bb-cbeef726478c");

        protected override System.Drawing.Bitmap Icon =>
            Resources.saved_state_inputs;

        /// <summary>
        /// Outputs are created only by InsertParameters, so both sides refuse insertion and removal
        /// from the variable-parameter interface.
        /// </summary>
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
            throw new NotImplementedException("Not implemented.");
        }

        public bool DestroyParameter(GH_ParameterSide side, int index)
        {
            return false;
        }

        /// <summary>
        /// Reads the extra keys before base.Read restores the registered parameters. If both keys
        /// are absent, the map stays empty and outputs are created on the next solve.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            if (reader.ItemExists(SERIALIZE_MODEL_ID))
            {
                modelId = reader.GetString(SERIALIZE_MODEL_ID);
            }
            if (reader.ItemExists(SERIALIZE_OUTPUTS_IDS_JSON))
            {
                var ser = reader.GetString(SERIALIZE_OUTPUTS_IDS_JSON);
                parameterIdOutputParamIndexDict = CyroNorUtil.DeserializeFromJson<Dictionary<string, int>>(ser);
            }
            if (reader.ItemExists(SERIALIZE_OUTPUTS_IDS))
            {
                convertSerialization = true; //Old file.
            }
            return base.Read(reader);
        }

        public void VariableParameterMaintenance()
        {
        }

        /// <summary>
        /// Keys are written only when they hold data, and the legacy key is never written, so
        /// saving a converted file stores only the JSON map.
        /// </summary>
        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            if (modelId != null)
            {
                writer.SetString(SERIALIZE_MODEL_ID, modelId);
            }
            if (parameterIdOutputParamIndexDict.Any())
            {
                writer.SetString(SERIALIZE_OUTPUTS_IDS_JSON, CyroNorUtil.SerializeToJson(parameterIdOutputParamIndexDict));
            }
            return base.Write(writer);
        }

        #endregion

        /// <summary>
        /// A missing or invalid saved state stops here with an error, and no task is scheduled.
        /// </summary>
        protected override void PresolveInstance(IGH_DataAccess DA)
        {
            if (!TryGetSavedStateInput(DA, out ElviDexSavedState savedState))
                return;

            ScheduleTask(
                () =>
                {
                    return savedStateService.GetParametersForInputAsync(savedState);
                });
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Saved States
            idxSavedStateInput = pManager.AddParameter(
                new ElviDexSavedStateParameter(),
                "Saved State",
                "S",
                "Saved State to list inputs from.",
                GH_ParamAccess.item);
        }

        /// <summary>
        /// No outputs are declared here. InsertParameters creates them at run time from the fetched
        /// parameter definitions.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // No output parameters registered
        }

        /// <summary>
        /// When outputs were just inserted or the map rebuilt, the current solve is aborted and a
        /// new one is requested, so data is written against the final output list.
        /// </summary>
        protected override void SetOutputData(IGH_DataAccess DA, IEnumerable<InputParameterDto> result)
        {
            if (InsertParameters(result))
            {
                ExpireSolution(true);
                DA.AbortComponentSolution();
                return;
            }

            AddValuesToOutputParameters(DA, result);
        }


        /// <summary>
        /// setOutputIndexList collects every matched index, including SDTF parameters whose chunk
        /// wrapper is null. Those outputs are therefore not reported as unmatched, even though they
        /// receive no data.
        /// </summary>
        private void AddValuesToOutputParameters(IGH_DataAccess DA, IEnumerable<InputParameterDto> inputParameters)
        {
            List<int> setOutputIndexList = new List<int>();

            foreach (var inputParameter in inputParameters)
            {
                var paramDefinition = inputParameter.ParameterDefinition;
                var id = paramDefinition.Id;
                var isSdtfType = inputParameter.IsSdtfType;
                if (!parameterIdOutputParamIndexDict.ContainsKey(id))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"No component output found for model parameter {paramDefinition.Name}");
                    continue;
                }

                int idxOutput = parameterIdOutputParamIndexDict[id];
                setOutputIndexList.Add(idxOutput);
                // SDTF-typed values carry chunk data that is converted into a whole Grasshopper
                // tree. Other values are parsed from their string form by parameter type.
                if (isSdtfType)
                {
                    var resultChunkWrapper = inputParameter.ChunkWrapper;
                    if (resultChunkWrapper == null)
                        continue;

                    var chunkData = facade.GhStructureToSdtfAssetConverter.ExtractChunkData(resultChunkWrapper.Chunk);
                    DA.SetDataTree(idxOutput, chunkData.GH_Structure);
                    continue;
                }

                var ghGoos = facade.SdGhParamUtilsExt.ConvertParameterStringValueToGoo(inputParameter.ParameterDefinition.Type, inputParameter.Value);
                // Exactly one goo is set as a single item. Zero goos or several goos go out
                // through SetDataList.
                if (ghGoos.Count() == 1)
                {
                    DA.SetData(idxOutput, ghGoos.First());
                }
                else
                {
                    DA.SetDataList(idxOutput, ghGoos);
                }
            }
            // Example: with outputs 0 to 3 and parameters matched to 0, 1 and 3, only output 2
            // gets the no-matching-parameter warning.
            for (int i = 0, count = Params.Output.Count; i < count; i++)
            {
                if (setOutputIndexList.Contains(i))
                {
                    continue;
                }
                var param = Params.Output[i];
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Model does not contain a matching parameter for component output " + param.Name);
            }
        }

        /// <summary>
        /// Inserts parameters on the component if they are not already inserted.
        /// </summary>
        /// <param name="result">Parameters to be inserted.</param>
        /// <returns>True if parameters have been inserted. False otherwise.</returns>
        private bool InsertParameters(IEnumerable<InputParameterDto> result)
        {
            // A non-empty map means outputs already exist, so nothing is inserted unless an
            // old-format file is being converted.
            if (parameterIdOutputParamIndexDict.Count > 0 && !convertSerialization)
                return false;

            int indexCounter = 0;
            foreach (var inputParameter in result)
            {
                var paramDefinition = inputParameter.ParameterDefinition;
                // Definitions that yield no parameter are skipped and get no map entry, so their
                // values later raise the no-output warning.
                var param = facade.SdGhParamUtilsExt.CreateGhParameter(paramDefinition, false);
                if (param == null)
                    continue;

                param.Access = GH_ParamAccess.tree;

                // Conversion registers no outputs. It maps ids to consecutive indices in result
                // order, against the outputs restored by base.Read. Example: definitions A, B (no
                // parameter) and C map to A→0 and C→1.
                if (convertSerialization)
                {
                    parameterIdOutputParamIndexDict.Add(paramDefinition.Id, indexCounter++);
                    continue;
                }

                // A map entry is added only when registration succeeds, using the index where the
                // parameter landed in the output list.
                if (Params.RegisterOutputParam(param))
                {
                    parameterIdOutputParamIndexDict.Add(paramDefinition.Id, Params.Output.IndexOf(param));
                }
            }

            // Example: three restored outputs but only two mapped ids raises this error. The
            // conversion still completes and is not retried.
            if (convertSerialization && parameterIdOutputParamIndexDict.Count != Params.Output.Count())
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Error when converting serialization from previous format. Please delete and add the component again to work around this.");
            }

            convertSerialization = false;
            Params.OnParametersChanged();
            AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Outputs have been added to the component.");
            // Returns true on both the insertion path and the conversion path, so SetOutputData
            // expires and reruns the solution each time.
            return true;
        }

        private bool TryGetSavedStateInput(IGH_DataAccess DA, out ElviDexSavedState savedState)
        {
            savedState = null;

            ElviDexSavedStateGoo goo = null;
            if (!DA.GetData(idxSavedStateInput, ref goo))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Invalid saved state value.");
                return false;
            }
            else if (!goo.IsValid)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Invalid saved state value.");
                return false;
            }

            savedState = goo.Value;
            // A state from a different model only produces a warning. modelId then switches to the
            // new model, and outputs without matching parameters are reported later.
            if (!string.IsNullOrEmpty(modelId) && modelId != savedState.PlatformBackendModelId)
            {
                StringBuilder stb = new StringBuilder($"Model {modelId} has already been set and outputs have been instantiated. ");
                stb.AppendLine("Using a saved state of another model might result in component outputs being ignored. ");
                stb.AppendLine("Create a new instance of this component to make sure all saved state inputs have matching component outputs. ");
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, stb.ToString());
            }
            modelId = savedState.PlatformBackendModelId;

            return true;
        }

        public override void BakeGeometry(RhinoDoc doc, List<Guid> obj_ids)
        {
            // Uses the document's default attributes and delegates to the attributed overload.
            ObjectAttributes obj_att = doc.CreateDefaultAttributes();
            BakeGeometry(doc, obj_att, obj_ids);
        }

        public override void BakeGeometry(RhinoDoc doc, ObjectAttributes att, List<Guid> obj_ids)
        {
            // Every output parameter is passed to the baking helper along with the caller's
            // attributes and obj_ids.
            foreach (var parameter in Params.Output)
            {
                facade.GhBaking.BakeGeometry(parameter, doc, att, obj_ids, null);
            }
        }
    }
}
