using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElviDex.SDK.GeometryBackend
{
    /// <summary>
    /// Uploads the sdTF assets of parameter values (implemented with the sdTF writer, outside this assembly).
    /// </summary>
    public interface IGeometryBackendSdtfUtil
    {
        Task<IEnumerable<IParameterData>> UploadSdtfAsset(IGeometryBackendContext context, IEnumerable<IParameterData> parameterData);
    }
}
