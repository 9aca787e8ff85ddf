using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElviDex.Public.SdDtf;
using ElviDex.Public.SdDtf.Writer;

namespace ElviDex.SDK.GeometryBackend
{
    /// <summary>
    /// Uploads the sdTF assets that parameter values carry (an <see cref="ISdDtfAsset"/> as their advanced value) to the
    /// session and replaces those values by the uploaded asset's id (the value a saved state keeps) and a reference to the
    /// asset and the chunk the value names.
    /// </summary>
    public class GeometryBackendSdtfUtilSingleton : IGeometryBackendSdtfUtil
    {
        private const string Namespace = "pub";

        private readonly ISdDtfWriter writer;

        public GeometryBackendSdtfUtilSingleton(ISdDtfWriter writer)
        {
            this.writer = writer;
        }

        public async Task<IEnumerable<IParameterData>> UploadSdtfAsset(IGeometryBackendContext context, IEnumerable<IParameterData> parameterData)
        {
            var all = parameterData.ToList();
            var pending = all.Where(p => p?.AdvancedValue?.Value is ISdDtfAsset).ToList();
            if (pending.Count == 0)
                return all;

            var uploads = pending.Select(p => (ISdtfUploadData)new SdtfUploadData(writer.CreateStream((ISdDtfAsset)p.AdvancedValue.Value), Namespace)).ToList();
            var results = (await context.GeometryBackendClient.UploadSdtf(context, uploads)).ToList();
            var failed = results.FirstOrDefault(r => !r.Success);
            if (failed != null)
                throw new GeometryBackendError("Upload of an sdTF asset failed: " + failed.Exception?.Message);

            return all.Select(p =>
            {
                var index = pending.IndexOf(p);
                return index < 0 ? p : new ParameterData(p.Id, null, results[index].Dto.Id,
                    new ParameterDataAdvanced(null, new ParameterDataAdvancedAsset(results[index].Dto.Id, p.AdvancedValue.Asset?.Chunk)));
            }).ToList();
        }
    }
}
