/*
 * Keeps, for a component, its model id, a map from input parameter index to parameter id, a map
 * from output chunk id to parameter index, and runtime messages. Read loads these from a
 * Grasshopper archive. It sets ConvertSerialization when the archive has a model id but no input
 * map. In that mode, Add and AddOutput record the indices they are given instead of registering
 * parameters. Otherwise they register the parameter and record the index the parameter server gave
 * it. Write stores only non-empty values, and the two subclasses add their own cached results and
 * clearing.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using CyroNor.Common;
using ElviDex.SDK.PlatformBackend.DTO;
using System.Collections.Generic;
using System.Linq;

namespace CyroNor.Component.Result;

/// <summary>
/// The result context of the hidden components of 2025-08-14: inputs (and outputs) by parameter (chunk) id, added at
/// the index given. A file that holds the model but not these maps is converted: the component has its parameters
/// from the file, so only the maps are rebuilt (<see cref="ConvertSerialization"/>).
/// </summary>
public abstract class ResultContextObsolete_20250814
{
    /// <summary>
    /// These keys name values in saved archives, so Read and Write must keep using the same
    /// strings.
    /// </summary>
    private const string SERIALIZED_MODEL_ID = "model_id";
    private const string SERIALIZED_INPUT_PARAMETER_SD_PARAM_ID_JSON = "input_param_sd_param_id_json";
    private const string SERIALIZED_OUTPUT_PARAMETER_CHUNK_ID_PARAM_INDEX_JSON = "output_param_chunk_id_param_idx_json";

    /// <summary>
    /// These maps are replaced wholesale by Read when the archive holds them.
    /// </summary>
    private Dictionary<int, string> mapInputParamIndexToParameterId = new Dictionary<int, string>();
    private Dictionary<string, int> mapOutputChunkIdToParamIndex = new Dictionary<string, int>();

    public IReadOnlyDictionary<int, string> MapInputParamIndexToParameterId => mapInputParamIndexToParameterId;

    public IReadOnlyDictionary<string, int> MapOutputChunkIdToParamIndex => mapOutputChunkIdToParamIndex;

    public string ModelId { get; set; }

    public bool ConvertSerialization { get; set; }

    /// <summary>
    /// A refresh is due when there is no model yet or the maps are being rebuilt from a converted
    /// file.
    /// </summary>
    protected bool RequiresRefresh => string.IsNullOrEmpty(ModelId) || ConvertSerialization;

    public List<KeyValuePair<GH_RuntimeMessageLevel, string>> RuntimeMessages { get; } = new List<KeyValuePair<GH_RuntimeMessageLevel, string>>();

    protected void Add(int index, string parameterId, GH_ComponentParamServer paramServer, IGH_Param ghParam)
    {
        // In conversion mode the given index is stored as is. Otherwise the index is the one the
        // parameter server assigned after registration, and a failed registration leaves the map
        // unchanged.
        if (ConvertSerialization)
            mapInputParamIndexToParameterId[index] = parameterId;
        else if (paramServer.RegisterInputParam(ghParam))
            mapInputParamIndexToParameterId[paramServer.Input.IndexOf(ghParam)] = parameterId;
    }

    public void AddOutput(string chunkId, int index, GH_ComponentParamServer paramServer, IGH_Param ghParam)
    {
        if (ConvertSerialization)
            mapOutputChunkIdToParamIndex[chunkId] = index;
        else if (paramServer.RegisterOutputParam(ghParam))
            mapOutputChunkIdToParamIndex[chunkId] = paramServer.Output.IndexOf(ghParam);
    }

    public void Read(GH_IO.Serialization.GH_IReader reader)
    {
        if (reader.ItemExists(SERIALIZED_MODEL_ID))
            ModelId = reader.GetString(SERIALIZED_MODEL_ID);
        if (reader.ItemExists(SERIALIZED_INPUT_PARAMETER_SD_PARAM_ID_JSON))
            mapInputParamIndexToParameterId = CyroNorUtil.DeserializeFromJson<Dictionary<int, string>>(reader.GetString(SERIALIZED_INPUT_PARAMETER_SD_PARAM_ID_JSON));
        if (reader.ItemExists(SERIALIZED_OUTPUT_PARAMETER_CHUNK_ID_PARAM_INDEX_JSON))
            mapOutputChunkIdToParamIndex = CyroNorUtil.DeserializeFromJson<Dictionary<string, int>>(reader.GetString(SERIALIZED_OUTPUT_PARAMETER_CHUNK_ID_PARAM_INDEX_JSON));
        // This is decided from the archive, not from the maps. Model id "m1" with no input map
        // gives true, even if an output map is present; no model id gives false.
        ConvertSerialization = !string.IsNullOrEmpty(ModelId) && !reader.ItemExists(SERIALIZED_INPUT_PARAMETER_SD_PARAM_ID_JSON);
    }

    public void Write(GH_IO.Serialization.GH_IWriter writer)
    {
        // The model id and empty maps are skipped. A context with a model id but no inputs is
        // therefore read back with ConvertSerialization set.
        if (!string.IsNullOrEmpty(ModelId))
            writer.SetString(SERIALIZED_MODEL_ID, ModelId);
        if (mapInputParamIndexToParameterId.Any())
            writer.SetString(SERIALIZED_INPUT_PARAMETER_SD_PARAM_ID_JSON, CyroNorUtil.SerializeToJson(mapInputParamIndexToParameterId));
        if (mapOutputChunkIdToParamIndex.Any())
            writer.SetString(SERIALIZED_OUTPUT_PARAMETER_CHUNK_ID_PARAM_INDEX_JSON, CyroNorUtil.SerializeToJson(mapOutputChunkIdToParamIndex));
    }

    public void AddRuntimeMessage(GH_RuntimeMessageLevel level, string msg)
    {
        var kvp = new KeyValuePair<GH_RuntimeMessageLevel, string>(level, msg);
        // KeyValuePair compares by value, so the same level and text are recorded only once.
        if (!RuntimeMessages.Contains(kvp))
            RuntimeMessages.Add(kvp);
    }

    /// <summary>
    /// Only messages are cleared here; the model id and both maps survive.
    /// </summary>
    public virtual void ClearCache()
    {
        RuntimeMessages.Clear();
    }
}

/// <summary>
/// The result context of the hidden Computation component: the output trees by output index.
/// </summary>
public class ComputationComponentResultContextObsolete_20250814 : ResultContextObsolete_20250814
{
    /// <summary>
    /// This holds one output tree per output parameter index.
    /// </summary>
    public Dictionary<int, IGH_Structure> ComputeOutputResults { get; } = new Dictionary<int, IGH_Structure>();

    public bool RequiresInputOutputRefresh => RequiresRefresh;

    /// <summary>
    /// This takes the parameter id first, while the Create Saved State variant takes the index
    /// first; both forward to Add.
    /// </summary>
    public void AddInput(string parameterId, int index, GH_ComponentParamServer paramServer, IGH_Param ghParam) => Add(index, parameterId, paramServer, ghParam);

    public override void ClearCache()
    {
        base.ClearCache();
        ComputeOutputResults.Clear();
    }
}

/// <summary>
/// The result context of the hidden Create Saved State component: the saved state it created last.
/// </summary>
public class CreateSavedStateComponentResultContextObsolete_20250814 : ResultContextObsolete_20250814
{
    /// <summary>
    /// This holds a single saved state, replacing the previous one and reset to null by ClearCache.
    /// </summary>
    public SavedStateDto CreatedSavedState { get; set; }

    public bool RequiresInputRefresh => RequiresRefresh;

    public void AddInput(int index, string parameterId, GH_ComponentParamServer paramServer, IGH_Param ghParam) => Add(index, parameterId, paramServer, ghParam);

    public override void ClearCache()
    {
        base.ClearCache();
        CreatedSavedState = null;
    }
}
