/*
 * Builds a Grasshopper component that runs computations for a model held in a geometry backend. On
 * the first solve with a valid model, it schedules a task that creates the component's inputs and
 * outputs from the model's parameters and output chunks, wires the inputs to a floating parameter
 * group, and then expires the solution. Later solves with Active set to true gather the mapped
 * input trees and schedule ComputeOutputs, which converts them to parameter data, requests output
 * chunks and sorts them by output index. SetOutputData caches each iteration's trees in
 * ResultContext, and inactive solves replay these cached trees. ResultContext is the state shared
 * by every step and is written to and read from the saved definition.
 */
using System;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using System.Drawing;
using System.Collections.Generic;
using ElviDex.SDK.GeometryBackend;
using ElviDex.SDK.GeometryBackend.DTO;
using CyroNor.Goo;
using CyroNor.Models;
using System.Threading.Tasks;
using Rhino;
using ElviDex.SDK.PlatformBackend.DTO;

using ElviDex.Public.Grasshopper.SdDtf.Util;
using CyroNor.Dto;
using CyroNor.Component.Result;
using CyroNor.Service.Interfaces;
using Container = CyroNor.CyroNorContainer;

namespace CyroNor.Component.TaskCapable;

/// <summary>
/// Component which creates a computation, including the necessary inputs and outputs.
/// </summary>
public class ElviDexComputationComponent : ElviDexTaskCapableComponentBase<ElviDexComputationComponentTaskResult>, IGH_VariableParameterComponent
{

  #region Fields
  /// <summary>
  /// Resolved once in the constructor from the container and used by the setup, button and compute
  /// steps.
  /// </summary>
  private readonly ISdGhFloatingParametersService floatingParametersService;
  private readonly ISdGhGeometryBackendService geometryBackendService;
  private readonly ISdGhSavedStateService savedStateService;

  /// <summary>
  /// Both indices hold -1 until RegisterInputParams stores the positions returned by the input
  /// manager.
  /// </summary>
  private int idxActiveInput = -1;
  private int idxModelInput = -1;

  /// <summary>
  /// Holds the maps from input index to parameter id and from output chunk id to output index, the
  /// per-iteration output cache, the stored runtime messages and the model id.
  /// </summary>
  private ComputationComponentResultContext ResultContext = new();
  #endregion

  #region Initialisation

  /// <summary>
  /// Constructor for a new component.
  /// </summary>
  public ElviDexComputationComponent()
    : base("Computation", "Computation", "Run computations of a ElviDex model. Local use only!", "ElviDex", "Client plugin")
  {
    floatingParametersService = Container.Container.Resolve<ISdGhFloatingParametersService>();
    geometryBackendService = Container.Container.Resolve<ISdGhGeometryBackendService>();
    savedStateService = Container.Container.Resolve<ISdGhSavedStateService>();
  }

  #endregion

  /// <summary>
  /// Provides an Icon for every component that will be visible in the User Interface.
  /// Icons need to be 24x24 pixels.
  /// </summary>
  protected override Bitmap Icon => Properties.Resources.computation;

  /// <summary>
  /// Gets the unique ID for this component. Do not change this ID after release.
  /// </summary>
  public override Guid ComponentGuid => new Guid("FFF364B9-00C6-4AE9-A302-A0D4D2BD3C87");

  #region Overridden component methods

  public override void AddedToDocument(GH_Document document)
  {
    // A button is created only for instances the user adds from the library, not for instances
    // restored in other ways.
    if (InstanceSource is Common.ComponentInstanceSource.UserAddedFromLibrary)
    {
      // Create a button right off the bat
      floatingParametersService.CreateButton(this, idxActiveInput, "Compute");
    }
  }

  #endregion

  #region IGH_VariableParameterComponent functions (for dynamic parameters)

  /// <summary>
  /// All four return false or null, so users cannot add or remove parameters on the canvas.
  /// Parameters change only through InitializeSetupInputsAndOutputs.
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
    return null;
  }
  public bool DestroyParameter(GH_ParameterSide side, int index)
  {
    return false;
  }
  public void VariableParameterMaintenance() { }

  #endregion


  #region Solve instance methods

  /// <inheritdoc/>
  protected override void AfterSolveInstance(IGH_DataAccess DA)
  {
    // If Active cannot be read, no messages are captured or replayed.
    if (TryGetActiveInput(DA, out bool active))
    {
      if (active)
      {
        // Remark messages are not captured, so they are not replayed on later inactive solves.
        var list = new List<GH_RuntimeMessageLevel>()
        {
          GH_RuntimeMessageLevel.Blank,
          GH_RuntimeMessageLevel.Warning,
          GH_RuntimeMessageLevel.Error,
        };
        foreach (var level in list)
          foreach (var val in this.RuntimeMessages(level))
            ResultContext.AddRuntimeMessage(level, val);
      }
      else
      {
        // Add stored runtime messages so that the warning remains after a recompute.
        ResultContext.RuntimeMessages.ForEach(kvp =>
        {
          // Replays messages captured during the last active solve, so an inactive solve still
          // shows them.
          AddRuntimeMessage(kvp.Key, kvp.Value);
        });
      }

    }
  }

  /// <inheritdoc/>
  protected override void PresolveInstance(IGH_DataAccess DA)
  {
    // Each early return leaves the error or remark message from the Try method and schedules no
    // task.
    if (!TryGetModelInput(DA, out var modelInput))
      return;

    if (!TryGetActiveInput(DA, out var active))
      return;

    // The first pass cannot compute because no model inputs or outputs exist yet. The current
    // solution is aborted, and the setup task expires the solution on the UI thread once it
    // finishes, so the next solve takes the compute path. The setup task returns a null result.
    if (ResultContext.RequiresInputOutputRefresh)
    {
      // Get the model and initialise inputs/outputs
      ScheduleTask(async () =>
      {
        await InitializeSetupInputsAndOutputs(modelInput);
        Rhino.RhinoApp.InvokeOnUiThread(() =>
        {
          ExpireSolution(true);
        });
        return null;
      });
      DA.AbortComponentSolution();
      return;
    }

    // This is only a warning. ComputeOutputs still uses ResultContext.ModelId, not the id of the
    // model now connected.
    if (ResultContext.ModelId != modelInput.PlatformBackendModelId)
    {
      string msg = $"Model id {ResultContext.ModelId} has already been set and inputs/outputs have been instantiated." +
        $"\nUsing another model id might result in component inputs/outputs being ignored." +
        $"\nCreate a new instance of this component to make sure all model inputs/outputs have matching component inputs/outputs.";
      AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, msg);
    }

    if (active)
    {
      // Gram component inputs
      var data = new Dictionary<int, IGH_Structure>();
      // Only the mapped model inputs are read. Model and Active are not in the map.
      foreach (var kvp in ResultContext.MapInputParamIndexToParameterId)
      {
        var n = kvp.Key;
        var param = Params.Input[n];
        // Input data is read here, before the task is scheduled, because DA belongs to the current
        // solve and the task reads only the captured dictionary.
        data[n] = facade.SdGhParamUtilsExt.GetInputDataAsStructure(DA, n, param);
      }

      // Create computation task
      ScheduleTask(() => ComputeOutputs(data));
    }
    else
    {
      // The button inputs plugin is not creating computes, we need to schedule
      // a task with a result with Active set to false, reusing the stored results.
      var iteration = DA.Iteration;
      // The iteration is copied into a local before this point, so the lambda looks up the
      // iteration that was current when it was scheduled. If no result is cached for it, Result is
      // null and SetOutputData writes nothing.
      ScheduleTask(() =>
      {
        return Task.FromResult(new ElviDexComputationComponentTaskResult()
        {
          Active = false,
          Result = ResultContext.ComputeOutputResults.ContainsKey(iteration) ? ResultContext.ComputeOutputResults[iteration] : null
        });
      });
    }
  }

  #endregion

  #region Register methods

  /// <inheritdoc/>
  protected override void RegisterInputParams(GH_InputParamManager pManager)
  {
    // static params
    idxModelInput = pManager.AddParameter(new Parameters.ElviDexModelParameter(),
      "Model", "M", "ElviDex model for which to run computations.", GH_ParamAccess.tree);

    // Defaults to true, so a newly added component computes until Active is set to false.
    idxActiveInput = pManager.AddBooleanParameter(
      "Active", "ON", "Set this to true to enable computations.", GH_ParamAccess.item, true);
  }

  /// <inheritdoc/>
  protected override void RegisterOutputParams(GH_OutputParamManager pManager)
  {
    // we create outputs dynamically
  }

  #endregion

  #region SetOutputData methods

  /// <inheritdoc/>
  protected override void SetOutputData(IGH_DataAccess DA, ElviDexComputationComponentTaskResult result)
  {
    // ClearCache runs only at iteration 0 of an active result, so it runs once per active solve,
    // before the first result is stored below.
    if (result?.Active == true && DA.Iteration == 0)
    {
      // new set from inputs plugin
      ResultContext.ClearCache();
    }

    if (result?.Result == null)
      return;

    // The cache is keyed by iteration, which the inactive branch of PresolveInstance uses to
    // replay results. For example, the result of iteration 1 is returned when a later inactive
    // solve reaches iteration 1.
    ResultContext.ComputeOutputResults[DA.Iteration] = result.Result!;

    // Append Loop Counter to all data returned from the backend
    foreach (var kvp in result.Result!)
    {
      var index = kvp.Key;
      var data = kvp.Value;

      // The iteration index goes into the paths, so trees from different iterations do not merge
      // in the same output.
      DA.SetDataTree(index, facade.SdGhTreeUtils.AppendIndexToPaths(DA.Iteration, data));
    }
  }

  #endregion

  #region private methods

  /// <summary>
  /// The flag is tested again after the awaited context fetch. If it is already false, nothing is
  /// added. Outputs are sorted by Order, with a missing Order counted as 0, before their chunks are
  /// flattened. For example, Orders {2, none, 1} give the sequence none, 1, 2. Outputs without
  /// chunks are skipped.
  /// </summary>
  private async Task InitializeSetupInputsAndOutputs(ElviDexModel model)
  {
    // Initialize SceneTree (i.e. parameters and outputs objects)
    var geometryBackendContext = await facade.GeometryBackendContextCache
      .GetContextAsync(model.PlatformBackendModelId, true, null);

    // If the SceneTree is already initialized, we return
    if (!ResultContext.RequiresInputOutputRefresh)
      return;

    // Add Gh Parameters and Geometry for outputs

    var sortedOutputs = geometryBackendContext.ModelData.Outputs.Values
      .OrderBy(o => o.Order.GetValueOrDefault())
      .Where(o => o.Chunks != null)
      .SelectMany(o => o.Chunks)
      .ToList();

    foreach (var outputChunk in sortedOutputs)
    {
      // A chunk that yields no Gh parameter gets no output, so ComputeOutputs later warns about it
      // and ignores it.
      var param = facade.SdGhParamUtilsExt.CreateGhParameter(outputChunk);

      if (param != null)
        ResultContext.AddOutput(outputChunk.Id, Params, param);
    }

    // Add Gh Parameters for inputs

    var inputParameters = geometryBackendService.GetParametersToIncludeOnGhCanvas(geometryBackendContext);
    // Collects only the parameters that received a Gh input, and these are the ones given to the
    // floating group.
    var list = new List<GeometryBackendParameterDto>();

    foreach (var p in inputParameters)
    {
      var param = facade.SdGhParamUtilsExt.CreateGhParameter(p, false);

      if (param != null)
      {
        // Marked optional so that an unconnected model input does not stop the component from
        // solving.
        param.Optional = true;
        ResultContext.AddInput(p.Id, Params, param);
        list.Add(p);
      }
    }

    // The model id is recorded only after the inputs and outputs are added. The id check in
    // PresolveInstance compares against this value.
    ResultContext.ModelId = model.PlatformBackendModelId;


    // Create floating parameters input group

    var pt = new PointF(Attributes.Pivot.X - Attributes.Bounds.Width - 120, Attributes.Pivot.Y);
    // The group is placed 120 units to the left of a point one component-width left of the pivot,
    // level with the pivot.
    var floatingInputsResult = await floatingParametersService.CreateFloatingParameterInputGroup(
      model.PlatformBackendModelId, "default state", pt, list);
    foreach (var kvp in ResultContext.MapInputParamIndexToParameterId)
    {
      var n = kvp.Key;
      var paramId = kvp.Value;
      var param = Params.Input[n];

      if (floatingInputsResult.ResultData.TryGetValue(paramId, out var floatingParam))
      {
        // Each mapped input is connected to the floating parameter with the same parameter id.
        // Inputs without a match stay unconnected.
        param.AddSource(floatingParam);
      }
    }
    floatingInputsResult.Messages.ForEach(kvp =>
    {
      AddRuntimeMessage(kvp.Key, kvp.Value);
    });

    // Notifies Grasshopper of the added parameters and schedules a canvas redraw so the new inputs
    // and outputs become visible.
    Params.OnParametersChanged();
    Grasshopper.Instances.ActiveCanvas.ScheduleRegen(1);
    AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, "Inputs and outputs have been added to the component.");
  }
  /// <summary>
  /// Builds parameter data for every mapped input that has a matching model parameter and non-null
  /// data, requests the output chunks for it, and returns them keyed by Gh output index. A
  /// conversion that returns null throws an ArgumentException instead of producing a result.
  /// </summary>
  private async Task<ElviDexComputationComponentTaskResult> ComputeOutputs(Dictionary<int, IGH_Structure> data)
  {
    var geometryBackendContext = await facade.GeometryBackendContextCache
      .GetContextAsync(ResultContext.ModelId, true, null);

    var parameterData = new List<IParameterData>();

    // Gather data

    foreach (var kvp in ResultContext.MapInputParamIndexToParameterId)
    {
      var idx = kvp.Key;
      var param = Params.Input[idx];
      var paramId = kvp.Value;

      if (!geometryBackendContext.ModelData.Parameters.ContainsKey(paramId))
      {
        string msg = $"Ignoring component input {param.Name}, could not find a matching model parameter";
        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, msg);
        continue;
      }

      var modelParam = geometryBackendContext.ModelData.Parameters[paramId];

      // We should only have Gh types here.
      var input = data[idx];
      // A null structure adds nothing for this parameter, so its value is not sent.
      if (input is not null)
      {
        // Types that need this conversion get the whole structure, not a single item.
        if (facade.GeometryBackendUtil.ParameterTypeRequiresSdtf(modelParam.Type))
        {
          var sdtfBaseType = facade.GeometryBackendUtil.CreateParameterData(modelParam, input);
          if (sdtfBaseType == null)
            throw new ArgumentException($"Parameter {modelParam.Name} (Id: {modelParam.Id}, Type: {modelParam.Type}): Could not handle value.");
          parameterData.Add(sdtfBaseType);
          continue;
        }

        // If it's a String and Multiline, we concatenate all strings to ensure that the user can provide
        // different strings from different Gh String Items, otherwise we just take the first one.
        object ghInput = null;
        if (modelParam.Type == ParameterTypeEnum.String && modelParam.Visualization == ParameterVisualisationEnum.MultiLine)
        {
          // Items that do not cast to string are dropped. For example, items "a" and "b" become
          // "a,b".
          var strings = input.AllData(true)
            .Select(goo =>
            {
              if (goo.CastTo<string>(out string valStr))
                return valStr;
              return null;
            })
            .Where(s => s != null)
            .ToList();

          ghInput = String.Join(",", strings);
        }
        else
        {
          // All other types use only the first non-null item, and the rest of the tree is ignored.
          var structureGoo = input.AllData(true).FirstOrDefault();
          if (structureGoo != null && structureGoo.CastTo(out object structureGooValue))
            ghInput = structureGooValue;
        }

        if (ghInput != null)
        {
          var paramData = facade.GeometryBackendUtil.CreateParameterData(modelParam, ghInput);
          if (paramData == null)
            throw new ArgumentException($"Parameter {modelParam.Name} (Id: {modelParam.Id}, Type: {modelParam.Type}): Could not handle value {ghInput}.");
          parameterData.Add(paramData);
        }
      }
    }

    // Compute the outputs
    var outputChunks = await savedStateService.GetOutputChunksAsync(ResultContext.ModelId, parameterData);

    var returnValue = new Dictionary<int, IGH_Structure>();

    // Sort results according to index of Gh outputs

    foreach (var chunk in outputChunks)
    {
      // Chunks are matched to outputs by chunk id. Unmatched chunks produce a warning instead of
      // an output.
      if (ResultContext.MapOutputChunkIdToParamIndex.TryGetValue(chunk.ChunkDto.Id, out var outputIndex))
      {
        var chunkObj = facade.GhStructureToSdtfAssetConverter.ExtractChunkData(chunk.ChunkWrapper.Chunk);
        returnValue[outputIndex] = chunkObj.GH_Structure;
      }
      else
      {
        string msg = $"Ignoring model output chunk {chunk.ChunkDto.Id}, could not find a matching output.";
        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, msg);
      }
    }

    return new ElviDexComputationComponentTaskResult()
    {
      Active = true,
      Result = returnValue
    };
  }
  private bool TryGetActiveInput(IGH_DataAccess DA, out bool active)
  {
    active = false;
    GH_Boolean true_false = null;
    // A missing or unreadable Active value is reported as an error, and active stays false.
    if (!DA.GetData(idxActiveInput, ref true_false))
    {
      AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid active value.");
      return false;
    }
    active = true_false.Value;
    return true;
  }
  private bool TryGetModelInput(IGH_DataAccess DA, out ElviDexModel? model)
  {
    model = null;
    if (!DA.GetDataTree<ElviDexModelGoo>(idxModelInput, out var models))
    {
      AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid model value.");
      return false;
    }
    // Multiple models only raise a warning. The first non-null item is used.
    if (models.DataCount > 1)
    {
      AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input M (Model) does not support multiple input items, the first value will be used.");
    }
    var modelGoo = models.get_FirstItem(true);

    if (modelGoo == null || !modelGoo.IsValid)
    {
      // An empty or invalid model is only a remark, so an unconnected Model input is not shown as
      // an error.
      AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Invalid model value.");
      return false;
    }
    model = modelGoo.Value;
    return true;
  }

  #endregion

  #region IO methods

  public override bool Read(GH_IO.Serialization.GH_IReader reader)
  {
    // The result context is read and written alongside the base component data, so its state is
    // stored with the saved definition.
    ResultContext.Read(reader);

    return base.Read(reader);
  }

  public override bool Write(GH_IO.Serialization.GH_IWriter writer)
  {
    ResultContext.Write(writer);

    return base.Write(writer);
  }

  #endregion

  #region Baking

  public override void BakeGeometry(RhinoDoc doc, List<Guid> obj_ids)
  {
    // Uses the document's default attributes for the bake.
    var att = doc.CreateDefaultAttributes();
    BakeGeometry(doc, att, obj_ids);
  }

  public override void BakeGeometry(RhinoDoc doc, Rhino.DocObjects.ObjectAttributes att, List<Guid> obj_ids)
  {
    // Each output parameter is baked in turn, and each bake adds its object ids to obj_ids.
    foreach (IGH_Param param in Params.Output)
    {
      facade.GhBaking.BakeGeometry(param, doc, att, obj_ids);
    }
  }
  #endregion
}
