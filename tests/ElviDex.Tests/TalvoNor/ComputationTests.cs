/*
 * Exercises the geometry backend client of a signed-in SDK against the local backend process that
 * BackendFixture shares. The tests cover computing outputs for the model with slug "box",
 * downloading its glb output, computing an export, the low-level customize call, range validation,
 * and a parameter given as sdTF. Each test signs in a new SDK and opens its own session context.
 * Parameters are addressed by id, which is looked up from their name in the context's model data.
 */
using System.Text;
using ElviDex.Public.SdDtf;
using ElviDex.Public.SdDtf.Factory;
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

        /// <summary>
        /// Single throws if the model has no parameter, or more than one, with that name.
        /// </summary>
        private static string ParameterId(IGeometryBackendContext context, string name) =>
            context.ModelData.Parameters.Values.Single(p => p.Name == name).Id;

        /// <summary>
        /// Copies the asset's whole stream into memory; both streams are disposed when the copy
        /// ends.
        /// </summary>
        private static async Task<byte[]> Bytes(IGeometryBackendAsset asset)
        {
            using (var stream = await asset.GetStream())
            using (var ms = new MemoryStream())
            {
                await stream.CopyToAsync(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Only Width varies between calls, while Height stays at "3". The single glb asset of the
        /// result is downloaded, and Single fails if there is none or more than one.
        /// </summary>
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
            // A binary glTF file starts with the four ASCII bytes "glTF".
            Assert.Equal("glTF", Encoding.ASCII.GetString(first, 0, 4));
            // Widths 20 and 30 must produce different bytes, which shows the parameter reaches the
            // computation.
            Assert.NotEqual(first, second);

            var exportId = context.ModelData.Exports.Keys.Single();
            var export = await gb.ComputeExport(context, exportId, new Dictionary<string, string> { [ParameterId(context, "Label")] = "Hello" });
            var file = await Bytes(gb.GetAllExportAssets(context, export).Single());
            // The Label value "Hello" must appear in the text of the downloaded export file.
            Assert.Contains("Hello", Encoding.UTF8.GetString(file));

            // the low-level API's customization by parameter and value pairs
            using (var api = gb.CreateLowLevelApi(context))
            {
                var width = context.ModelData.Parameters.Values.Single(p => p.Name == "Width");
                // Customizing Width to 12 gives an output whose bounding box maximum on the first
                // axis is 12.
                var customized = await api.Output.Customize(context.SessionId, Tuple.Create(width, "12"));
                Assert.Equal(12, customized.Outputs.Values.Single().BoundingBoxMax[0]);
            }
        }

        [Fact]
        public async Task ValueOutsideItsRangeIsRejected()
        {
            var sdk = await backend.SignedIn();
            var context = await sdk.GeometryBackendClient.GetSessionContext("box", sdk.PlatformClient);
            // Width "500" lies outside the parameter's allowed range, so ComputeOutputs throws the
            // validation error.
            await Assert.ThrowsAsync<GeometryBackendSdParameterValidationError>(() =>
                sdk.GeometryBackendClient.ComputeOutputs(context, new Dictionary<string, string> { [ParameterId(context, "Width")] = "500" }));
        }
    
        /// <summary>A value given as sdTF (017's remote computation): the SDK uploads the asset, the computation reads its chunk.</summary>
        [Fact]
        public async Task SdtfValueIsUploadedAndComputed()
        {
            var sdk = await backend.SignedIn();
            var context = await sdk.GeometryBackendClient.GetSessionContext("box", sdk.PlatformClient);
            var factory = backend.Container.Resolve<ISdDtfComponentFactory>();
            ISdDtfDataItem Number(double value) => factory.CreateSystemPrimitiveDataItem(value, factory.CreateTypeHint("double"), null);
            // The two doubles 2 and 3.5 make up the chunk. Its Name attribute "heights" matches
            // the chunk name given in ParameterDataAdvancedAssetChunk below.
            var chunk = factory.CreateChunk("c1", null, new[] { Number(2), Number(3.5) }, factory.CreateTypeHint("double"),
                factory.CreateAttributes(new Dictionary<string, object> { { "Name", factory.CreateSystemPrimitiveDataItem("heights", factory.CreateTypeHint("string"), null) } }));
            var value = new ParameterData(ParameterId(context, "Heights"), null, null,
                new ParameterDataAdvanced(factory.CreateAsset(new[] { chunk }), new ParameterDataAdvancedAsset(null, new ParameterDataAdvancedAssetChunk(null, "heights"))));

            // The upload returns parameter data that refers to the uploaded asset, and that data
            // is passed directly to ComputeOutputs.
            var uploaded = await sdk.GeometryBackendClient.UploadSdtfAsset(context, new[] { value });
            var result = await sdk.GeometryBackendClient.ComputeOutputs(context, uploaded);
            // 5.5 is 2 + 3.5, the sum of the chunk's two values, read back as the bounding box
            // maximum on the third axis.
            Assert.Equal(5.5, result.ResultDto.Outputs.Values.Single().BoundingBoxMax[2]);
        }
    }
}
