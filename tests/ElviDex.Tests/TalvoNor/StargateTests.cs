/*
 * Checks that a client registered with the Stargate service answers commands pushed to it through
 * the backend's REST endpoint. The test signs in, takes the first endpoint from the Stargate
 * config, then initializes and registers a StargateClient. It attaches command objects and uses
 * Push to post commands with the same access token and inspect the JSON replies. A command with a
 * handler returns its reply data, while PREPARE_MODEL, attached without a handler, yields an error
 * message.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.SDK;
using ElviDex.SDK.Stargate;
using ElviDex.SDK.Stargate.Commands;
using ElviDex.SDK.Stargate.Commands.Interfaces;
using ElviDex.SDK.Stargate.Dto.Commands;
using Xunit;

namespace ElviDex.Tests.TalvoNor
{
    [Collection("Backend")]
    public class StargateTests
    {
        private readonly BackendFixture backend;

        public StargateTests(BackendFixture backend) => this.backend = backend;

        /// <summary>
        /// Answers STATUS with fixed activity values so the reply is recognisable; the later
        /// assertion reads latestActivity 2.
        /// </summary>
        private class StatusHandler : IStatusCommandHandler
        {
            public Task<StatusReplyDto> Handle(StatusCommandDto data) =>
                Task.FromResult(new StatusReplyDto { FirstActivity = 1, LatestActivity = 2 });
        }

        /// <summary>Pushes a command to the client as the web frontend does (through the stand-in) and returns its reply.</summary>
        private async Task<JObject> Push(ITalvoNor sdk, string clientId, string command, string data)
        {
            using (var http = new HttpClient())
            {
                http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", await sdk.AuthenticationClient.GetAccessToken());
                // The body is built by string interpolation, so data must already be valid JSON
                // text, while command is placed inside quotes.
                var body = new StringContent($"{{\"command\": \"{command}\", \"data\": {data}}}", Encoding.UTF8, "application/json");
                var response = await http.PostAsync($"{backend.BaseUrl}/stargate/v1/clients/{clientId}/commands", body);
                // The status code is not checked, so error replies come back as parsed JSON for
                // the caller to inspect.
                return JObject.Parse(await response.Content.ReadAsStringAsync());
            }
        }

        [Fact]
        public async Task RegisteredClientAnswersPushedCommands()
        {
            var sdk = await backend.SignedIn();
            var endpoint = (await sdk.PlatformClient.StargateApi.GetConfig()).Endpoint.Values.First();
            using (var client = new StargateClient(endpoint, sdk.AuthenticationClient))
            {
                // Initialization comes before registration, and the command objects are
                // constructed with the client before any push; they are not kept in variables.
                await client.InitAsync();
                var registration = await client.RegisterAsync("tests", "1.0.0", Environment.OSVersion.VersionString, Environment.MachineName, Environment.UserName);
                new StatusCommand(client, new StatusHandler());
                new PrepareModelCommand(client);

                var status = await Push(sdk, registration.Id, "STATUS", "{}");
                Assert.Equal("REPLY", (string)status["response"]["type"]);
                Assert.Equal(2, (long)status["data"]["latestActivity"]);

                // PrepareModelCommand was created without a handler, so this push expects the
                // no-handler error message.
                var unhandled = await Push(sdk, registration.Id, "PREPARE_MODEL", "{\"model\": {\"id\": \"m\"}}");
                Assert.Equal("No handler has been registered for this command.", (string)unhandled["error"]["message"]);
            }
        }
    }
}
