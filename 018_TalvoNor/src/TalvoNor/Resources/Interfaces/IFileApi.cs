using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.GeometryBackend.DTO.Request;
using System.Threading.Tasks;

namespace ElviDex.SDK.GeometryBackend.Resources.Interfaces
{
    public interface IGeometryBackendFileApi
    {
        /// <summary>
        /// Retrieves the list of files associated with a file parameter of a model.
        /// The visibility of files is bound to a session and retrieved files belong to the given session only.
        /// </summary>
        /// <param name="sessionId">Session ID</param>
        /// <param name="paramId">File parameter's ID</param>
        /// <param name="offset">Pagination offset</param>
        /// <returns>List of files</returns>
        Task<GeometryBackendResultDto> List(string sessionId, string paramId, string offset = null);

        /// <summary>
        /// Retrieves the contents of an uploaded file.
        /// </summary>
        /// <param name="sessionId">Session ID</param>
        /// <param name="paramId">File parameter's ID</param>
        /// <param name="fileId">File ID</param>
        /// <returns>File</returns>
        Task<GeometryBackendResultDto> Get(string sessionId, string paramId, string fileId);

        /// <summary>
        /// Deletes an uploaded file.
        /// </summary>
        /// <param name="sessionId">Session ID</param>
        /// <param name="paramId">File parameter's ID</param>
        /// <param name="fileId">File ID</param>
        /// <returns>Operation result</returns>
        Task<GeometryBackendResultDto> Delete(string sessionId, string paramId, string fileId);

        /// <summary>
        /// Adds a new file to the file parameter's collection.
        /// </summary>
        /// <param name="sessionId">Session ID</param>
        /// <param name="body">Request body</param>
        /// <returns>Request result</returns>
        Task<GeometryBackendResultDto> RequestUpload(string sessionId, RequestFileUploadDto body);
    }
}
