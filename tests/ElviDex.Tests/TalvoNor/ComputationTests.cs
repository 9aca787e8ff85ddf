using System.Text;
using ElviDex.SDK;
using ElviDex.SDK.GeometryBackend;
using ElviDex.SDK.PlatformBackend.DTO;
using Xunit;

namespace ElviDex.Tests.TalvoNor
{
    [Collection("Backend")]
    public class ComputationTests
    {
        private readonly BackendFixture backend;

        public ComputationTests(BackendFixture backend) => this.backend = backend;

        private static string ParameterId(IGeometryBackendContext context, string name) =>
            context.ModelData.Parameters.Values.Single(p => p.Name == name).Id;

        private static async Task<byte[]> Bytes(IGeometryBackendAsset asset)
        {
            using (var stream = await asset.GetStream())
            using (var ms = new MemoryStream())
            {
                await stream.CopyToAsync(ms);
                return ms.ToArray();
            }
        }

        private static async Task<byte[]> Compute(ITalvoNor sdk, IGeometryBackendContext context, string width)
        {
            var result = await sdk.GeometryBackendClient.ComputeOutputs(context, new Dictionary<string, string>
            {
                [ParameterId(context, "Width")] = width, [ParameterId(context, "Height")] = "3",
            });
            return await Bytes(sdk.GeometryBackendClient.GetAllOutputAssetsForFormat(context, result, "glb").Single());
        }

        [Fact]
        public async Task ComputeOutputsAndExportOfAModelBySlug()
        {
            var sdk = await backend.SignedIn();
            var gb = sdk.GeometryBackendClient;
            var context = await gb.GetSessionContext("box", sdk.PlatformClient, new[] { ModelTokenScopeEnum.GroupView, ModelTokenScopeEnum.GroupExport });

            var first = await Compute(sdk, context, "20");
            var second = await Compute(sdk, context, "30");
            Assert.Equal("glTF", Encoding.ASCII.GetString(first, 0, 4));
            Assert.NotEqual(first, second);

            var exportId = context.ModelData.Exports.Keys.Single();
            var export = await gb.ComputeExport(context, exportId, new Dictionary<string, string> { [ParameterId(context, "Label")] = "Hello" });
            var file = await Bytes(gb.GetAllExportAssets(context, export).Single());
            Assert.Contains("Hello", Encoding.UTF8.GetString(file));
        }

        [Fact]
        public async Task ValueOutsideItsRangeIsRejected()
        {
            var sdk = await backend.SignedIn();
            var context = await sdk.GeometryBackendClient.GetSessionContext("box", sdk.PlatformClient);
            await Assert.ThrowsAsync<GeometryBackendSdParameterValidationError>(() =>
                sdk.GeometryBackendClient.ComputeOutputs(context, new Dictionary<string, string> { [ParameterId(context, "Width")] = "500" }));
        }
    }
}
