using CyroNor.Dto;
using CyroNor.Models;
using ElviDex.SDK.GeometryBackend;

namespace CyroNor.Service.Interfaces
{
    /// <summary>
    /// The parameter values of a saved state (or of given values) and the output chunks computed from them.
    /// </summary>
    public interface ISdGhSavedStateService
    {
        Task<IEnumerable<InputParameterDto>> GetParametersForInputAsync(ElviDexSavedState savedState);

        Task<IEnumerable<InputParameterDto>> GetParametersForInputAsync(string platformBackendModelId, IDictionary<string, string> parameters);

        Task<IEnumerable<OutputChunkDto>> GetOutputChunksAsync(ElviDexSavedState savedState);

        Task<IEnumerable<OutputChunkDto>> GetOutputChunksAsync(string platformBackendModelId, IEnumerable<IParameterData> parameterData);
    }
}
