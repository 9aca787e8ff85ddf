using Grasshopper.Kernel;
using CyroNor.Common;
using ElviDex.SDK.PlatformBackend.DTO;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroNor.Component.Result;

/// <summary>
/// What the Create Saved State component keeps between solutions: the model, its inputs by parameter id, the saved
/// states created per iteration and the runtime messages of the last creating solution.
/// </summary>
public class CreateSavedStateComponentResultContext
{
    private const string SERIALIZED_INPUT_PARAMETER_SD_PARAM_ID_JSON = "input_param_sd_param_id_json";

    private const string SERIALIZED_MODEL_ID = "model_id";

    private Dictionary<int, string> mapInputParamIndexToParameterId = new Dictionary<int, string>();

    public Dictionary<int, SavedStateDto> CreatedSavedState { get; } = new Dictionary<int, SavedStateDto>();

    public IReadOnlyDictionary<int, string> MapInputParamIndexToParameterId => mapInputParamIndexToParameterId;

    public string ModelId { get; set; }

    public bool RequiresInputRefresh => string.IsNullOrEmpty(ModelId);

    public List<KeyValuePair<GH_RuntimeMessageLevel, string>> RuntimeMessages { get; } = new List<KeyValuePair<GH_RuntimeMessageLevel, string>>();

    public void AddInput(string parameterId, GH_ComponentParamServer paramServer, IGH_Param ghParam)
    {
        if (!RequiresInputRefresh)
            throw new ArgumentException("No inputs must be added after ModelId has been set.");

        if (paramServer.RegisterInputParam(ghParam))
            mapInputParamIndexToParameterId[paramServer.Input.IndexOf(ghParam)] = parameterId;
    }

    public void Read(GH_IO.Serialization.GH_IReader reader)
    {
        if (reader.ItemExists(SERIALIZED_MODEL_ID))
            ModelId = reader.GetString(SERIALIZED_MODEL_ID);

        if (reader.ItemExists(SERIALIZED_INPUT_PARAMETER_SD_PARAM_ID_JSON))
            mapInputParamIndexToParameterId = CyroNorUtil.DeserializeFromJson<Dictionary<int, string>>(
                reader.GetString(SERIALIZED_INPUT_PARAMETER_SD_PARAM_ID_JSON));
    }

    public void Write(GH_IO.Serialization.GH_IWriter writer)
    {
        if (!string.IsNullOrEmpty(ModelId))
            writer.SetString(SERIALIZED_MODEL_ID, ModelId);

        if (MapInputParamIndexToParameterId.Any())
            writer.SetString(SERIALIZED_INPUT_PARAMETER_SD_PARAM_ID_JSON, CyroNorUtil.SerializeToJson(MapInputParamIndexToParameterId));
    }

    public void AddRuntimeMessage(GH_RuntimeMessageLevel level, string msg)
    {
        var kvp = new KeyValuePair<GH_RuntimeMessageLevel, string>(level, msg);
        if (!RuntimeMessages.Contains(kvp))
            RuntimeMessages.Add(kvp);
    }

    public void ClearCache()
    {
        CreatedSavedState.Clear();
        RuntimeMessages.Clear();
    }
}
