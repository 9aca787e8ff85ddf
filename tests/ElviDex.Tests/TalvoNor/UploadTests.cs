/*
 * Uploads small temporary files as new models and checks how the geometry and platform backends
 * judge them. Upload signs in, writes the content to a uniquely named temp file with the given
 * extension, creates and uploads the model, then fetches the platform model by the context's id.
 * The temp file is deleted whether or not those calls succeed. The tests compare both backends'
 * statuses for an accepted .gh file and for a .ghx file whose content is not XML.
 */
using ElviDex.SDK.PlatformBackend.DTO;
using Xunit;
using GeometryModelStatus = ElviDex.SDK.GeometryBackend.DTO.ModelStatusEnum;

namespace ElviDex.Tests.TalvoNor
{
    [Collection("Backend")]
    public class UploadTests
    {
        private readonly BackendFixture backend;

        public UploadTests(BackendFixture backend) => this.backend = backend;

        private async Task<(ElviDex.SDK.GeometryBackend.IGeometryBackendContext, ModelDto)> Upload(string extension, string content)
        {
            var sdk = await backend.SignedIn();
            // A Guid file name keeps repeated or concurrent uploads from sharing a path.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + extension);
            File.WriteAllText(path, content);
            try
            {
                var context = await sdk.GeometryBackendClient.CreateAndUploadModel(sdk.PlatformClient, new ModelCreateDto { Title = "S4 " + extension }, path, true);
                return (context, (await sdk.PlatformClient.ModelApi.Get<ModelDto>(context.PlatformModelId)).Data);
            }
            finally { File.Delete(path); }
        }

        [Fact]
        public async Task UploadedGhFileIsCheckedConfirmedAndPublished()
        {
            var (context, model) = await Upload(".gh", "a Grasshopper definition");
            Assert.Equal(GeometryModelStatus.Confirmed, context.ModelData.Model.Status);
            Assert.Equal(ModelStatusEnum.Done, model.Status);
            Assert.NotEmpty(context.ModelData.Parameters);
        }

        [Fact]
        public async Task GhxFileThatIsNoArchiveIsDenied()
        {
            var (context, model) = await Upload(".ghx", "not xml");
            Assert.Equal(GeometryModelStatus.Denied, context.ModelData.Model.Status);
            Assert.Equal(ModelStatusEnum.Denied, model.Status);
            // The denial reason reaches the platform model through its backend message.
            Assert.Contains("XML", model.BackendProperties.Message.DisplayMessage);
        }
    }
}
