using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.GeometryBackend.DTO.Request;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElviDex.SDK.GeometryBackend.Resources.Interfaces
{
    public interface IGeometryBackendExportApi
    {
        /// <summary>
        /// Starts asset computation. Sets exports by their id to be used during geometry generation.
        /// </summary>
        /// <param name="sessionId">Session id</param>
        /// <param name="body">
        /// A dictionary of export ids and their respective urls.
        /// They have be globally unique.
        /// Valid export id are in the form of 
        /// 	<c>"e" + grasshopper_definition_id + "_" + parameter_guid</c>
        /// , where grasshopper_definition_id can be either <c>1</c> or <c>2</c>.
        /// The urls are created using 
        /// <see cref="ElviDex.SDK.Core.Interfaces.IModelSession.CreateExportUrls(Dictionary&lt;string, Dictionary&lt;string, string&gt;&gt;)"/>
        /// </param>
        /// <returns>A dictionary of input parameter ids and their validation result</returns>
        Task<GeometryBackendResultDto> Compute(string sessionId, RequestExportDto body);

        /// <summary>
        /// Starts asset computation. Sets exports and outputs by their id to be used during geometry generation.
        /// </summary>
        /// <param name="sessionId">Session id</param>
        /// <param name="body">
        /// A dictionary of export and output ids and their respective urls.
        /// They have be globally unique.
        /// Valid export id are in the form of 
        /// 	<c>"e" + grasshopper_definition_id + "_" + parameter_guid</c>
        /// , where grasshopper_definition_id can be either <c>1</c> or <c>2</c>.
        /// Valid output ids are in the form of
        /// 	<c>"o" + grasshopper_definition_id + "_" + output_guid</c>
        /// , where grasshopper_definition_id can be either <c>1</c> or <c>2</c>.
        /// The urls are created using 
        /// <see cref="ElviDex.SDK.Core.Interfaces.IModelSession.CreateExportUrls(Dictionary&lt;string, Dictionary&lt;string, string&gt;&gt;)"/>
        /// and
        /// <see cref="ElviDex.SDK.Core.Interfaces.IModelSession.CreateOutputUrls(Dictionary&lt;string, Dictionary&lt;string, string&gt;&gt;)"/>.
        /// </param>
        /// <returns>A dictionary of input parameter ids and their validation result</returns>
        Task<GeometryBackendResultDto> Compute(string sessionId, RequestExportsAndOutputsDto body);

        /// <summary>
        /// Computes the outputs and exports from the cache. This method assumes that all the outputs
        /// and exports have been previously computed and their contents are already present in the cache
        /// (e.g., by calling the <see cref="Compute(string, RequestExportsAndOutputsDto)"/> method).
        /// §
        /// Supported request content types: JSON, XML, Protocol Buffers.
        /// </summary>
        /// <param name="sessionId">Session ID.</param>
        /// <param name="body">Request body including the output and export IDs.</param>
        /// <returns>Request result.</returns>
        Task<GeometryBackendResultDto> GetCache(string sessionId, RequestCacheDto body);

        /// <summary>
        /// Computes the outputs and exports from the cache. This method assumes that all the outputs
        /// and exports have been previously computed and their contents are already present in the cache
        /// (e.g., by calling the <see cref="Compute(string, RequestExportsAndOutputsDto)"/> method).
        /// §
        /// Supported request content types: JSON, XML, Protocol Buffers.
        /// </summary>
        /// <param name="sessionId">Session ID.</param>
        /// <param name="body">Request body including the output and export IDs.</param>
        /// <returns>Request result.</returns>
        Task<GeometryBackendResultDto> GetCache(string sessionId, RequestExportsAndOutputsDto body);

        /// <summary>
        /// Updates the definitions of the given model. This method is useful when the parameter
        /// definitions in a source Grasshopper definition change without changing the overall file 
        /// (except that one input definition).
        /// 
        /// This method restores the state of the model immediately after the last successful 
        /// call of <see cref="ModelSessionV2.ComputeModel(string)"/>.
        /// 
        /// This method can only be called when the model is confirmed.
        /// </summary>
        /// <param name="modelId">Model ID.</param>
        /// <param name="body">New input parameter definitions.</param>
        /// <returns>Request result.</returns>
        Task<GeometryBackendResultDto> UpdateDefinitions(string modelId, RequestExportDefinitionDto body);
    }
}
