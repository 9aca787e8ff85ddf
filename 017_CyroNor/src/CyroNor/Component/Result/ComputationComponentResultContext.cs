/*
 * Keeps the state that links a component's Grasshopper parameters to a computation model: which
 * input slot carries which parameter id, which output slot receives which chunk, the model id,
 * cached output trees and collected runtime messages. Inputs and outputs can be registered only
 * while ModelId is empty. Read and Write persist just the model id and the two maps, as JSON
 * strings. ClearCache drops results and messages without touching that layout.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using GH_IO.Serialization;
using CyroNor.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroNor.Component.Result;

public class ComputationComponentResultContext
{
    private const string SERIALIZED_INPUT_PARAMETER_SD_PARAM_ID_JSON = "input_param_sd_param_id_json";

    private const string SERIALIZED_MODEL_ID = "model_id";

    private const string SERIALIZED_OUTPUT_PARAMETER_CHUNK_ID_PARAM_INDEX_JSON = "output_param_chunk_id_param_idx_json";

    /// <summary>
    /// Keys are positions in the component's input list and values are parameter ids. Read replaces
    /// the whole dictionary when the archive holds it.
    /// </summary>
    private Dictionary<int, string> mapInputParamIndexToParameterId = new Dictionary<int, string>();

    private Dictionary<string, int> mapOutputChunkIdToParamIndex = new Dictionary<string, int>();

    public Dictionary<int, Dictionary<int, IGH_Structure>> ComputeOutputResults { get; internal set; } = new Dictionary<int, Dictionary<int, IGH_Structure>>();

    public IReadOnlyDictionary<int, string> MapInputParamIndexToParameterId => mapInputParamIndexToParameterId;

    public IReadOnlyDictionary<string, int> MapOutputChunkIdToParamIndex => mapOutputChunkIdToParamIndex;

    public string ModelId { get; set; }

    /// <summary>
    /// A null and an empty ModelId both count as unset, so setting ModelId back to empty reopens
    /// registration.
    /// </summary>
    public bool RequiresInputOutputRefresh => string.IsNullOrEmpty(ModelId);

    public List<KeyValuePair<GH_RuntimeMessageLevel, string>> RuntimeMessages { get; internal set; } = new List<KeyValuePair<GH_RuntimeMessageLevel, string>>();

    public void AddInput(string parameterId, GH_ComponentParamServer paramServer, IGH_Param ghParam)
    {
        if (!RequiresInputOutputRefresh)
            throw new ArgumentException("No inputs must be added after ModelId has been set.");

        // The index is recorded only when the server accepts the parameter, and it is looked up
        // after registration so it reflects the slot the parameter landed in. For example, a param
        // placed at position 2 maps key 2 to parameterId and overwrites any earlier id at that
        // key.
        if (paramServer.RegisterInputParam(ghParam))
            mapInputParamIndexToParameterId[paramServer.Input.IndexOf(ghParam)] = parameterId;
    }

    public void AddOutput(string chunkId, GH_ComponentParamServer paramServer, IGH_Param ghParam)
    {
        if (!RequiresInputOutputRefresh)
            throw new ArgumentException("No outputs must be added after ModelId has been set.");

        if (paramServer.RegisterOutputParam(ghParam))
            mapOutputChunkIdToParamIndex[chunkId] = paramServer.Output.IndexOf(ghParam);
    }

    public void Read(GH_IO.Serialization.GH_IReader reader)
    {
        // Each item is optional, and a missing key leaves the current value as it is instead of
        // resetting it.
        if (reader.ItemExists(SERIALIZED_MODEL_ID))
            ModelId = reader.GetString(SERIALIZED_MODEL_ID);

        if (reader.ItemExists(SERIALIZED_INPUT_PARAMETER_SD_PARAM_ID_JSON))
        {
            var json = reader.GetString(SERIALIZED_INPUT_PARAMETER_SD_PARAM_ID_JSON);
            mapInputParamIndexToParameterId = CyroNorUtil.DeserializeFromJson<Dictionary<int, string>>(json);
        }

        if (reader.ItemExists(SERIALIZED_OUTPUT_PARAMETER_CHUNK_ID_PARAM_INDEX_JSON))
        {
            var json = reader.GetString(SERIALIZED_OUTPUT_PARAMETER_CHUNK_ID_PARAM_INDEX_JSON);
            mapOutputChunkIdToParamIndex = CyroNorUtil.DeserializeFromJson<Dictionary<string, int>>(json);
        }
    }

    public void Write(GH_IO.Serialization.GH_IWriter writer)
    {
        // Empty values are not written, which pairs with Read skipping absent keys.
        if (!string.IsNullOrEmpty(ModelId))
            writer.SetString(SERIALIZED_MODEL_ID, ModelId);

        if (MapInputParamIndexToParameterId.Any())
            writer.SetString(
                SERIALIZED_INPUT_PARAMETER_SD_PARAM_ID_JSON,
                CyroNorUtil.SerializeToJson(MapInputParamIndexToParameterId)
            );

        if (MapOutputChunkIdToParamIndex.Any())
            writer.SetString(
                SERIALIZED_OUTPUT_PARAMETER_CHUNK_ID_PARAM_INDEX_JSON,
                CyroNorUtil.SerializeToJson(MapOutputChunkIdToParamIndex)
            );
    }

    public void AddRuntimeMessage(GH_RuntimeMessageLevel level, string msg)
    {
        var kvp = new KeyValuePair<GH_RuntimeMessageLevel, string>(level, msg);
        // A message is added only if no entry has both the same level and the same text. A
        // repeated error does not stack, but the same text at a different level is kept.
        if (-1 == RuntimeMessages.FindIndex(v => v.Key == kvp.Key && v.Value == kvp.Value))
            RuntimeMessages.Add(kvp);
    }

    public void ClearCache()
    {
        // ModelId and both parameter maps survive, so the registered layout stays valid across
        // recomputes.
        ComputeOutputResults.Clear();
        RuntimeMessages.Clear();
    }
}
