/*
 * Drives the menu's two parameter-value loaders against a document holding a slider nicknamed
 * Width and a value list nicknamed Height. The constructor clears HostScript, then builds and
 * solves both inputs. Each test queues the answer the loader's prompt will read (a file path or a
 * model URL), clicks the item through Click, and checks the new values and the report written to
 * the console. The state test first signs in and creates a saved state on the backend, and Dispose
 * signs out again.
 */
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.SDK;
using ElviDex.SDK.PlatformBackend;
using ElviDex.SDK.PlatformBackend.DTO;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Host;
using Rhino.Runtime;
using Xunit;

namespace ElviDex.Tests.DalraDor
{
    /// <summary>
    /// The ElviDex menu's Parameter values: a slider and a value list of the document set from a JSON file and from a
    /// saved state on the backend stand-in.
    /// </summary>
    [Collection("Rhino host script")]
    public class LoadParameterValuesTests : IDisposable
    {
        private readonly Canvas canvas = new Canvas();
        private readonly GH_NumberSlider width;
        private readonly GH_ValueList height;
        private ITalvoNor sdk;

        public LoadParameterValuesTests()
        {
            Assert.Empty(DalraDorPlugIn.Loaded.Messages);
            HostScript.Clear();
            width = canvas.Slider(1, 100, 10, 0);
            width.NickName = "Width";
            // The loaded values act as indices into these items: "2" selects high and "1" selects
            // mid, as the tests assert.
            height = canvas.ValueList(new[] { ("low", "1"), ("mid", "5"), ("high", "10") }, "low");
            height.NickName = "Height";
            canvas.Solve();
        }

        public void Dispose() => sdk?.Logout();

        /// <summary>Clicks the menu item and waits for the solution it schedules; returns what the results dialog said.</summary>
        private string Click(string item)
        {
            var console = Console.Out;
            var output = new StringWriter();
            using (var solved = new ManualResetEventSlim())
            {
                // The handler is attached before the click so that a solution which ends quickly
                // is not missed; console output is captured because the results report is written
                // there.
                GH_Document.SolutionEndEventHandler handler = (s, e) => solved.Set();
                canvas.Document.SolutionEnd += handler;
                Console.SetOut(output);
                try
                {
                    DalraDorPlugIn.MenuItem("Parameter values", item).PerformClick();
                    // Waits up to 60 seconds; on timeout the captured output becomes the failure
                    // message.
                    Assert.True(solved.Wait(TimeSpan.FromSeconds(60)), output.ToString());
                }
                finally
                {
                    // Restored in finally so that a failed wait leaves neither the console
                    // redirected nor the handler attached for later tests.
                    Console.SetOut(console);
                    canvas.Document.SolutionEnd -= handler;
                }
            }
            return output.ToString();
        }

        [Fact]
        public void LoadFromJsonSetsASliderAndAValueListAndReportsAnUnknownParameter()
        {
            var file = Path.Combine(Path.GetTempPath(), "elvidex-parameters-" + Guid.NewGuid() + ".json");
            // Width matches the slider by its InstanceGuid and Height only by name, since its id
            // is new; Depth matches nothing. This gives the three report sections asserted below.
            File.WriteAllText(file, new JObject
            {
                ["model_id"] = "box",
                ["parameters"] = new JArray(
                    new JObject { ["id"] = width.InstanceGuid, ["name"] = "Width", ["value"] = "42" },
                    new JObject { ["id"] = Guid.NewGuid(), ["name"] = "Height", ["value"] = "2" },
                    new JObject { ["id"] = Guid.NewGuid(), ["name"] = "Depth", ["value"] = "3" }),
            }.ToString());
            // Queued as the answer to the file prompt that the click opens.
            HostScript.Answer(file);

            var report = Click("Load from JSON");
            File.Delete(file);

            Assert.Equal(42m, width.Slider.Value);
            Assert.Equal("high", height.FirstSelectedItem.Name);
            Assert.Contains("Some of the parameters could not be matched.", report);
            Assert.Contains("Parameters not matched:\n\tDepth", report);
            Assert.Contains("Parameters matched by id:\n\tWidth", report);
            Assert.Contains("Parameters matched by name:\n\tHeight", report);
        }

        [Fact]
        public async Task LoadFromStateSetsThemFromASavedStateOnTheStandIn()
        {
            sdk = await DalraDorPlugIn.SignIn();
            var box = (await sdk.PlatformClient.ModelApi.Get("box")).Data;
            var context = await sdk.GeometryBackendClient.GetContext(box.Id, sdk.PlatformClient, new[] { ModelTokenScopeEnum.GroupView });
            // Looks up the backend's parameter id by name; Single throws if the model lacks the
            // name or has it twice.
            string Id(string name) => context.ModelData.Parameters.Values.Single(p => p.Name == name).Id;
            var state = (await sdk.PlatformClient.SavedStateApi.Create(new SavedStateCreateDto
            {
                Name = "wide", ModelId = box.Id, Visibility = VisibilityEnum.Private,
                Parameters = new Dictionary<string, string> { [Id("Width")] = "30", [Id("Height")] = "1" },
            })).Data;
            // The loader is given a model-page URL that carries the saved state's id in its
            // savedStateId query; its port is the backend's port plus one.
            HostScript.Answer($"https://127.0.0.1:{DalraDorPlugIn.Backend.Port + 1}/app/m/box?savedStateId={state.Id}");

            var report = Click("Load from State");

            Assert.Equal(30m, width.Slider.Value);
            Assert.Equal("mid", height.FirstSelectedItem.Name);
            Assert.Contains($"Saved state: \"wide\" ({state.Id})", report);
            Assert.Contains("All parameters could be matched.", report);
        }
    }
}
