using ElviDex.SDK.GeometryBackend.DTO;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace ElviDex.SDK.GeometryBackend.Resources.Interfaces
{
    public enum GltfContentType
    {
        [EnumMember(Value = "model/gltf-binary")]
        Binary
    }

    public interface IGeometryBackendGltfApi
    {
        /// <summary>
        /// Attaches a file in glTF format to the session.
        /// </summary>
        /// <param name="sessionId">Session ID</param>
        /// <param name="body">Stream with the file contents</param>
        /// <param name="type">Type of the contents (currently only "model/gltf-binary" is supported)</param>
        /// <param name="queryConvert">Whether or not the file should be converted into ElviDex's internal 3dm format. Defaults to NONE</param>
        /// <returns>Request result</returns>
        Task<GeometryBackendResultDto> Upload(string sessionId, System.IO.Stream body, GltfContentType type = GltfContentType.Binary, RequestGltfUploadQueryConversion queryConvert = RequestGltfUploadQueryConversion.NONE);
    }
}
