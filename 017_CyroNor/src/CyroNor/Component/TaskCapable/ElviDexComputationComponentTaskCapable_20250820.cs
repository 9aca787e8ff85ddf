using ElviDex.SDK.GeometryBackend;
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.Public.Grasshopper.SdDtf.Util;
using CyroNor.Component.Others;
using CyroNor.Component.Result;
using CyroNor.Dto;
using CyroNor.Goo;
using CyroNor.Models;
using CyroNor.Parameters;
using CyroNor.Properties;
using CyroNor.Service.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.DocObjects;

namespace CyroNor.Component.TaskCapable;

[Obsolete]
public class ElviDexComputationComponentObsolete_20250814
    : ElviDexTaskCapableComponentBase<ComputationComponentResultContextObsolete_20250814>, IGH_VariableParameterComponent
{
    #region Members

    private readonly ISdGhFloatingParametersService floatingParametersService;
    private readonly ISdGhGeometryBackendService geometryBackendService;
    private readonly ISdGhSavedStateService savedStateService;

    // Input and Output setup
    private int idxActiveInput = -1;
    private int idxModelInput = -1;

    // Result caching
    private readonly ComputationComponentResultContextObsolete_20250814 resultContext =
        new ComputationComponentResultContextObsolete_20250814();

    #endregion

    public ElviDexComputationComponentObsolete_20250814()
        : base("Computation", "Computation", "Run computations of a ElviDex model. Local use only!", "ElviDex", "Client plugin")
    {
        this.floatingParametersService = CyroNorContainer.Container.Resolve<ISdGhFloatingParametersService>();
        this.geometryBackendService = CyroNorContainer.Container.Resolve<ISdGhGeometryBackendService>();
        this.savedStateService = CyroNorContainer.Container.Resolve<ISdGhSavedStateService>();
    }


    #region Overrides

    public override Guid ComponentGuid => new("2b935d74-622f-4266-b717-2504c14fc42e");
    public override GH_Exposure Exposure => GH_Exposure.hidden;
    protected override Bitmap Icon => Resources.computation;

    public override void AddedToDocument(GH_Document document)
    {
        // Only create the button if the component is created by a user
        if (this.InstanceSource == Common.ComponentInstanceSource.UserAddedFromLibrary)
        {
            this.floatingParametersService.CreateButton(this, this.idxActiveInput, "Compute");
        }
    }

    #endregion

    #region IGH_VariableParameterComponent implementation

    // The component won't allow adding and removing parameters, so we don't need to implement these methods
    public bool CanInsertParameter(GH_ParameterSide side, int index) { return false; }
    public bool CanRemoveParameter(GH_ParameterSide side, int index) { return false; }

    // The CreateParameter method should never be called, as the component is created with fixed inputs and outputs
    public IGH_Param CreateParameter(GH_ParameterSide side, int index)
    {
        throw new NotSupportedException();
    }

    // The component won't allow destroying parameters, so we don't need to implement this method
    public bool DestroyParameter(GH_ParameterSide side, int index) { return false; }

    // No maintenance is required.
    public void VariableParameterMaintenance() { }

    #endregion

    #region Solve overrides

    protected override void AfterSolveInstance(IGH_DataAccess DA)
    {
        // Keep runtime messages of result in sync with the ones in this component
        if (this.TryGetActiveInput(DA, out var active))
        {
            if(active)
            {
                // If the component is active, copy runtime messages from component to result
                var levels = new List<GH_RuntimeMessageLevel>
                {
                    (GH_RuntimeMessageLevel)GH_RuntimeMessageLevel_Extension.Default,
                    GH_RuntimeMessageLevel.Warning,
                    GH_RuntimeMessageLevel.Error
                };
                foreach (var level in levels)
                {
                    foreach (var msg in this.RuntimeMessages(level))
                    {
                        this.resultContext.AddRuntimeMessage(level, msg);
                    }
                }
            }
            else
            {
                // If the component is not active, copy runtime messages from result to component
                this.resultContext.RuntimeMessages.ForEach(kvp
                    => this.AddRuntimeMessage(kvp.Key, kvp.Value));
            }
        }
    }
    protected override void PresolveInstance(IGH_DataAccess DA)
    {
        // Get input values
        if(!this.TryGetModelInput(DA, out var modelInput)) return;
        if(!this.TryGetActiveInput(DA, out var active)) return;

        // If the context is marked to refresh inputs/outputs, we need to schedule the setup task.
        if (this.resultContext.RequiresInputOutputRefresh)
        {
            this.ScheduleTask(async () =>
            {
                var result = await this.InitializeSetupInputsAndOutputs(modelInput);
                RhinoApp.InvokeOnUiThread((Action)(() => this.ExpireSolution(true)));
                return result;
            });
            DA.AbortComponentSolution();
            return;
        }

        // Check if we have a model set
        // We do not allow the model to be changed. In this case, we want to make sure to add a runtime message.
        if (this.resultContext.ModelId != modelInput.PlatformBackendModelId) // model has already been instantiated for a different model
        {
            // If the model ID is different, we need to inform the user that the inputs and outputs may not be consistent.
            var msg = $"Model id {this.resultContext.ModelId} has already been set and inputs/outputs have been instantiated.\n" +
            "Using another model id might result in component inputs/outputs being ignored.\n" +
            "Create a new instance of this component to make sure all model inputs/outputs have matching component inputs/outputs.";
            this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, msg);
        }

        // Evaluate the model
        if (active)
        {
            // If the component is active, we need to compute the outputs.
            this.ScheduleTask(() => this.ComputeOutputs(DA));
        }
        else
        {
            // If the component is not active, we return the current context
            this.ScheduleTask(() => Task.FromResult(this.resultContext));
        }
    }

    #endregion
    #region Input and Output setup

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        this.idxModelInput = pManager.AddParameter(new ElviDexModelParameter(), "Model", "M",
            "ElviDex model for which to run computations.", GH_ParamAccess.item);
        this.idxActiveInput = pManager.AddBooleanParameter("Active", "ON", "Set this to true to enable computations.",
            GH_ParamAccess.item, true);
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        // Outputs are added once the model is known
    }

    protected override void SetOutputData(IGH_DataAccess DA, ComputationComponentResultContextObsolete_20250814 result)
    {
        // Set the output data based on the result
        foreach (var kvp in this.resultContext.ComputeOutputResults)
        {
            var idxOutput = kvp.Key;
            this.Params.Output[idxOutput].ClearData();
            DA.SetDataTree(idxOutput, kvp.Value);
        }
    }

    #endregion
    #region Initialize inputs and outputs

    private async Task<ComputationComponentResultContextObsolete_20250814> InitializeSetupInputsAndOutputs(ElviDexModel model)
    {
        // Get the context of the model.
        var context = await this.facade.GeometryBackendContextCache.GetContextAsync(model.PlatformBackendModelId);

        // Check if the inputs have been added already.
        if (!this.resultContext.RequiresInputOutputRefresh) return this.resultContext;

        //---------------//
        // Setup Outputs //
        //---------------//
        {
            // We need to sort and order the output chunks, as the component will not allow reordering of parameters.
            var outputChunks = context.ModelData.Outputs.Values
                .OrderBy(o => o.Order ?? 0)
                .Where(o => o.Chunks != null)
                .SelectMany(o => o.Chunks)
                .ToList();

            int iOutput = 0;
            foreach(var outputChunk in outputChunks)
            {
                var outputParam = this.facade.SdGhParamUtilsExt.CreateGhParameter(outputChunk);
                if (outputParam != null)
                    this.resultContext.AddOutput(outputChunk.Id, iOutput++, this.Params, outputParam);
            }
        }

        //--------------//
        // Setup Inputs //
        //--------------//

        var parameterDtos = this.geometryBackendService.GetParametersToIncludeOnGhCanvas(context);

        // Create GH_Params for each parameter and add them to the component.
        var floatingParameterDtos = new List<GeometryBackendParameterDto>();
        int iInput = 2;
        foreach (var parameterDto in parameterDtos)
        {
            var param = this.facade.SdGhParamUtilsExt.CreateGhParameter(parameterDto, false);
            if (param == null) continue;

            param.Optional = true;
            this.resultContext.AddInput(parameterDto.Id, iInput++, this.Params, param);
            floatingParameterDtos.Add(parameterDto);
        }

        this.resultContext.ModelId = model.PlatformBackendModelId;

        // If de-serialzation occurs, we can return the context directly.
        // If so, existing inputs/outputs will be updated, but no new inputs/outputs are added.
        if (this.resultContext.ConvertSerialization)
        {
            this.resultContext.ConvertSerialization = false;
            return this.resultContext;
        }

        var position = new PointF(
            this.Attributes.Pivot.X - this.Attributes.Bounds.Width - 120,
            this.Attributes.Pivot.Y
        );
        // De-serialization does not occur, we create floating parameters and a group!
        var resCreateFloatingParameterGroupSdtf =
            await this.floatingParametersService.CreateFloatingParameterInputGroup(
                model.PlatformBackendModelId,"default state",
                position,
                floatingParameterDtos);

        foreach (var kvp in this.resultContext.MapInputParamIndexToParameterId)
        {
            var idxParam = kvp.Key;
            var paramId = kvp.Value;

            var param = this.Params.Input[idxParam];
            if (resCreateFloatingParameterGroupSdtf.ResultData.TryGetValue(paramId, out var param2))
            {
                param.AddSource(param2);
            }
        }

        resCreateFloatingParameterGroupSdtf.Messages.ForEach(kvp
            => this.AddRuntimeMessage(kvp.Key, kvp.Value));

        this.Params.OnParametersChanged();
        Grasshopper.Instances.ActiveCanvas.ScheduleRegen(1);

        this.AddRuntimeMessage(
            (GH_RuntimeMessageLevel)GH_RuntimeMessageLevel_Extension.Default,
            "Inputs and outputs have been added to the component.");

        return this.resultContext;
    }

    #endregion
    #region Compute outputs

    private async Task<ComputationComponentResultContextObsolete_20250814> ComputeOutputs(IGH_DataAccess DA)
    {
        this.resultContext.ClearCache();
        var context = await this.facade.GeometryBackendContextCache.GetContextAsync(this.resultContext.ModelId);

        // Set all parameters
        var modelParams = new List<IParameterData>();
        foreach (var kvpIdxIdParam in this.resultContext.MapInputParamIndexToParameterId)
        {
            var idxInputParam = kvpIdxIdParam.Key;
            var ghParam = this.Params.Input[idxInputParam];
            var parameterId = kvpIdxIdParam.Value;

            // Check if the parameter is part of the model data.
            if (!context.ModelData.Parameters.ContainsKey(parameterId))
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                    $"Ignoring component input {ghParam.Name}, could not find a matching model parameter");
                continue;
            }

            var parameter = context.ModelData.Parameters[parameterId];

            // Get the input data from Grasshopper.
            var data = this.facade.SdGhParamUtilsExt.GetInputDataAsStructure(DA, idxInputParam, ghParam);

            if (data == null) continue;

            if (this.facade.GeometryBackendUtil.ParameterTypeRequiresSdtf(parameter.Type))
            {
                var modelParam = this.facade.GeometryBackendUtil.CreateParameterData(parameter, data);
                if (modelParam == null) throw new ArgumentException($"Parameter {parameter.Name} (Id: {parameter.Id}, Type: {parameter.Type}): Could not handle value.");

                modelParams.Add(modelParam);
                continue;
            }

            // For non-SDTF parameters, we need to convert the data to the correct type.
            object castedData = null;

            // If multiple values can be selected, we need to join them with commas.
            if (parameter.Type == ParameterTypeEnum.StringList && parameter.Visualization == ParameterVisualisationEnum.Checklist)
            {
                var values = data.AllData(true).Select(goo =>
                {
                    if (goo.CastTo<string>(out var value))
                        return value;
                    return null;
                }).Where(s => s != null).ToList();
                castedData = string.Join(",", values);
            }
            else
            {
                var goo = data.AllData(true).FirstOrDefault();
                if (goo != null && goo.CastTo<object>(out var value))
                    castedData = value;
            }

            if (castedData != null)
            {
                var modelParamToAdd = this.facade.GeometryBackendUtil.CreateParameterData(parameter, castedData);
                if (modelParamToAdd == null) throw new ArgumentException($"Parameter {parameter.Name} (Id: {parameter.Id}, Type: {parameter.Type}): Could not handle value {castedData}.");

                modelParams.Add(modelParamToAdd);
            }
        }

        var chunks = await this.savedStateService.GetOutputChunksAsync(resultContext.ModelId, modelParams);

        // Map chunks to outputs
        foreach (var chunk in chunks)
        {
            if (this.resultContext.MapOutputChunkIdToParamIndex.TryGetValue(chunk.ChunkDto.Id, out var idxOutputParam))
            {
                var dataChunk = this.facade.GhStructureToSdtfAssetConverter.ExtractChunkData(chunk.ChunkWrapper.Chunk);
                this.resultContext.ComputeOutputResults[idxOutputParam] = dataChunk.GH_Structure;
            }
            else
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Ignoring model output chunk {chunk.ChunkDto.Id}, could not find a matching output.");
            }
        }

        return this.resultContext;
    }

    #endregion
    #region Other stuff

    private bool TryGetActiveInput(IGH_DataAccess DA, out bool active)
    {
        active = false;

        GH_Boolean ghActive = null;
        if (!DA.GetData(this.idxActiveInput, ref ghActive))
        {
            this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid active value.");
            return false;
        }
        active = ghActive.Value;
        return true;
    }

    private bool TryGetModelInput(IGH_DataAccess DA, out ElviDexModel model)
    {
        model = null;

        ElviDexModelGoo ghModel = null;
        if (!DA.GetData(this.idxModelInput, ref ghModel))
        {
            this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid model value.");
            return false;
        }

        if (!ghModel.IsValid)
        {
            this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid model value.");
            return false;
        }

        model = ghModel.Value;
        return true;
    }

    #endregion
    #region Serialization/deserialization

    public override bool Read(GH_IO.Serialization.GH_IReader reader)
    {
        // Read resultContext
        this.resultContext.Read(reader);
        return base.Read(reader);
    }

    public override bool Write(GH_IO.Serialization.GH_IWriter writer)
    {
        // Write resultContext
        this.resultContext.Write(writer);
        return base.Write(writer);
    }

    #endregion
    #region Baking of results

    public override void BakeGeometry(RhinoDoc doc, List<Guid> obj_ids)
    {
        // Defer to BakeGeometry with attributes
        var attributes = doc.CreateDefaultAttributes();
        this.BakeGeometry(doc, attributes, obj_ids);
    }

    public override void BakeGeometry(RhinoDoc doc, ObjectAttributes att, List<Guid> obj_ids)
    {
        foreach(var param in this.Params.Output)
        {
            this.facade.GhBaking.BakeGeometry(param, doc, att, obj_ids);
        }
    }

    #endregion
}
