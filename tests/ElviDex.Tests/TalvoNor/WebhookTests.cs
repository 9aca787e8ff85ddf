/*
 * Runs a computation through the webhook API on the "box" model after enabling webhooks on it,
 * first with the fixture's secret and then with a wrong one.
 */
using ElviDex.SDK.PlatformBackend;
using ElviDex.SDK.PlatformBackend.DTO;
using Xunit;

namespace ElviDex.Tests.TalvoNor
{
    [Collection("Backend")]
    public class WebhookTests
    {
        private readonly BackendFixture backend;

        public WebhookTests(BackendFixture backend) => this.backend = backend;

        [Fact]
        public async Task SignedWebhookComputesAndAWrongSignatureIsRefused()
        {
            var sdk = await backend.SignedIn();
            var box = (await sdk.PlatformClient.ModelApi.Get("box")).Data;
            var model = (await sdk.PlatformClient.ModelApi.Patch(box.Id, new ModelPatchDto { AllowWebhook = true })).Data;
            var context = await sdk.GeometryBackendClient.GetSessionContext(model.Slug, sdk.PlatformClient);
            // The parameter is looked up by name because the request is keyed by parameter id;
            // Single throws if there is no Width parameter or more than one.
            var width = context.ModelData.Parameters.Values.Single(p => p.Name == "Width").Id;
            var identifier = (await sdk.LoggedInUser).WebhookIdentifier;
            var values = new Dictionary<string, string> { [width] = "12" };

            var result = await sdk.PlatformClient.WebhookApi.Computation(identifier, BackendFixture.WebhookSecret, model.Slug, values);
            // With Width set to 12, the single output's bounding box maximum is expected to be 12,
            // 12, 5.
            Assert.Equal(new List<double> { 12, 12, 5 }, result.Outputs.Values.Single().BoundingBoxMax);

            // The same call with a different secret must be refused as unauthorized.
            await Assert.ThrowsAsync<PlatformBackendClientErrorUnauthorized>(() =>
                sdk.PlatformClient.WebhookApi.Computation(identifier, "not the secret", model.Slug, values));
        }
    }
}
