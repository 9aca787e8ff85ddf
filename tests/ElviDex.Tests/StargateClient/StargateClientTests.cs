using System.Drawing;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.Model;
using ElviDex.Public.Rhino.SdDtf.Factory;
using ElviDex.Public.SdDtf;
using ElviDex.SDK;
using ElviDex.SDK.GeometryBackend;
using ElviDex.Tests.IxvoNia;
using ElviDex.Tests.TalvoNor;
using Host;
using Rhino;
using Rhino.Geometry;
using SdRhCommon3dmLib;
using Xunit;
using PlugIn = SdRhinoStargateClient.SdRhinoStargateClient;

namespace ElviDex.Tests.RhinoStargateClient
{
    /// <summary>
    /// The Rhino host's global state (scripted answers, the active document, the command line) is shared by these tests.
    /// They run apart from the other collections: the Stargate plug-in's SDK is pointed at a backend stand-in by the
    /// sdkconfig.json beside TalvoNor.dll, which the "Backend" collection's stand-in writes too.
    /// </summary>
    [CollectionDefinition("Rhino host script", DisableParallelization = true)]
    public class RhinoHostScriptCollection { }

    /// <summary>
    /// SdRhinoStargateClient.rhp loaded as the host loads it, against the backend stand-in: the ElviDex command, BAKE_DATA
    /// pushed as the web frontend pushes it, and ElviDexBake.
    /// </summary>
    [Collection("Rhino host script")]
    public class StargateClientTests : IClassFixture<BackendFixture>
    {
        private readonly BackendFixture backend;

        /// <summary>Loads the plug-in as the host loads it (before a test names its types) and opens a new document.</summary>
        public StargateClientTests(BackendFixture backend)
        {
            this.backend = backend;
            // The plug-in is loaded before a test touches its types, and each test gets a new
            // active document.
            PlugIns.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SdRhinoStargateClient.rhp"));
            RhinoDoc.ActiveDoc = RhinoDoc.Create(null);
        }

        private async Task<JObject> Push(ITalvoNor sdk, string clientId, JObject command)
        {
            using (var http = new HttpClient())
            {
                // The command is pushed with the same user's access token, as the web frontend
                // would push it.
                http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", await sdk.AuthenticationClient.GetAccessToken());
                var body = new StringContent(command.ToString(), Encoding.UTF8, "application/json");
                var response = await http.PostAsync($"{backend.BaseUrl}/stargate/v1/clients/{clientId}/commands", body);
                return JObject.Parse(await response.Content.ReadAsStringAsync());
            }
        }

        /// <summary>An sdTF chunk of two meshes with attributes, written by the Rhino converters (meshes in a 3dm buffer).</summary>
        private static ISdDtfAsset TwoMeshes()
        {
            var factory = RhinoSdtfTests.Container.Resolve<ISdDtfRhComponentFactory>();
            // Meshes go into a 3dm buffer view, so the data items reference that buffer.
            var view = factory.CreateRhino3dmBufferView(factory.CreateBufferView(null, 0, 0, "model/vnd.3dm", null, null));
            ISdDtfDataItem Mesh(string name, double x)
            {
                var mesh = new Mesh();
                mesh.Vertices.Add(new Point3d(x, 0, 0));
                mesh.Vertices.Add(new Point3d(x + 1, 0, 0));
                mesh.Vertices.Add(new Point3d(x, 1, 0));
                mesh.Faces.AddFace(0, 1, 2);
                // Only the type hint is used; the returned bool is not checked.
                view.CanObjectBeAdded(mesh, out var typeHint);
                return factory.CreateDataItem(view.AddObject(mesh, factory), factory.CreateTypeHint(typeHint), factory.CreateAttributes(new Dictionary<string, object>
                {
                    { "Name", factory.CreateSystemPrimitiveDataItem(name, factory.CreateTypeHint("string"), null) },
                    { "Layer", factory.CreateSystemPrimitiveDataItem("Walls", factory.CreateTypeHint("string"), null) },
                    { "Color", factory.CreateExtendedPrimitiveDataItem(System.Drawing.Color.Red, factory.CreateTypeHint("color"), null) },
                    { "material", factory.CreateSystemPrimitiveDataItem("oak", factory.CreateTypeHint("string"), null) },
                }));
            }
            // Two single-triangle meshes at x = 0 and x = 5 in a chunk named "walls".
            return factory.CreateAsset(new[] { factory.CreateChunk("walls", null, new[] { Mesh("north", 0), Mesh("south", 5) }, null, null) });
        }

        /// <summary>
        /// R1: the ElviDex command signs in (with the refresh token the SDK keeps for the plug-in's client id), reads the
        /// Stargate config and registers; BAKE_DATA computes the model with two uploaded meshes, downloads the output's
        /// sdTF and hands its chunk "Objects" (the meshes and the stand-in's point) to the Rhino platform pipeline; STATUS
        /// has no handler; a BAKE_DATA naming no chunk gets the handler's own error.
        /// </summary>
        [Fact]
        public async Task ElviDexRegistersAndBakeDataComputesTheOutputChunk()
        {
            var plugIn = PlugIn.Instance;
            Assert.NotEqual(Guid.Empty, plugIn.Id);
            // The SDK is created with the plug-in's client id, so it signs in as the plug-in's
            // client.
            var sdk = backend.Container.Resolve<ITalvoNor>(new[] { new KeyValuePair<string, object>("clientId", plugIn.Facade.PlatformPipeline.ClientId) });
            await sdk.AuthenticationClient.Authenticate(BackendFixture.User, BackendFixture.Password);
            var context = await sdk.GeometryBackendClient.GetSessionContext("box", sdk.PlatformClient);
            var objects = context.ModelData.Parameters.Values.Single(p => p.Name == "Objects").Id;
            var uploaded = (await sdk.GeometryBackendClient.UploadSdtfAsset(context, new[] { new ParameterData(objects, null, null, new ParameterDataAdvanced(TwoMeshes(), null)) })).Single();

            var console = Console.Out;
            var commandLine = new StringWriter();
            // Synchronized because registration finishes asynchronously and may write from another
            // thread while the test polls.
            Console.SetOut(TextWriter.Synchronized(commandLine));
            string clientId;
            try
            {
                Assert.True(RhinoApp.RunScript("ElviDex", true));
                // Polls at most 100 × 200 ms = 20 s for the client id that registration sets.
                for (var i = 0; plugIn.StargateClientId == null && i < 100; i++)
                    await Task.Delay(200);
                clientId = plugIn.StargateClientId;
            }
            finally
            {
                // Restores the real console even if RunScript throws.
                Console.SetOut(console);
            }
            Assert.Matches(new Regex("Registered with ElviDex Stargate as Rhino 8 1\\.0\\.0.*, host OS .*, hostname .*, username .*\\."), commandLine.ToString());

            try
            {
                var bake = new JObject
                {
                    ["model"] = new JObject { ["id"] = context.PlatformModelData.Id },
                    ["parameters"] = new JObject { [objects] = uploaded.AdvancedValue.Asset.AssetId },
                    ["output"] = new JObject { ["id"] = context.ModelData.Outputs.Keys.Single(), ["chunk"] = new JObject { ["name"] = "Objects" } },
                };
                // the chunk's objects reach the pipeline (an empty chunk would reply Success, Count 0), which bakes only
                // rhino3dm objects: the sdTF reader built here gives RhinoCommon objects (see the README)
                var info = (await Push(sdk, clientId, new JObject { ["command"] = "BAKE_DATA", ["data"] = bake }))["data"]["info"];
                Assert.Equal(new JToken[] { 0, "failure", "No items could be baked." }, new[] { info["count"], info["result"], info["message"] });
                Assert.Empty(RhinoDoc.ActiveDoc.Objects);

                // commands the plug-in adds without a handler get the SDK's reply
                var status = await Push(sdk, clientId, new JObject { ["command"] = "STATUS", ["data"] = new JObject() });
                Assert.Equal("No handler has been registered for this command.", (string)status["error"]["message"]);

                // The "chunk" property is removed from "output", leaving a BAKE_DATA that names no
                // chunk.
                bake["output"]["chunk"].Parent.Remove();
                var noChunk = await Push(sdk, clientId, new JObject { ["command"] = "BAKE_DATA", ["data"] = bake });
                Assert.Equal("Error in handler - function: Baking of all chunks not implemented yet. Please specify a chunk id or name.", (string)noChunk["error"]["message"]);
            }
            finally
            {
                // Unregisters and logs out, so the next test starts without a Stargate client or
                // session.
                plugIn.SetStargateClient(null, null);
                plugIn.Facade.TalvoNor.Logout();
            }
        }

        /// <summary>
        /// ElviDexBake: the pipeline's bake step as the BAKE_DATA handler calls it, given rhino3dm objects (a point and a
        /// line, which convert to RhinoCommon without rhino3dm's native library): the pipeline queues them with their
        /// attributes and runs "-_ElviDexBake", which adds them to the document.
        /// </summary>
        [Fact]
        public void PipelineQueuesRhino3dmObjectsAndElviDexBakeAddsThem()
        {
            var facade = PlugIn.Instance.Facade;
            var converter = RhinoSdtfTests.Container.Resolve<IRhCommon3dmConverter>();
            var attributes = facade.SdCommonComponentsFactory.CreateSdObjectAttributes(new Dictionary<string, object>
            {
                { "Name", "top" }, { "Layer", "Box" }, { "Color", Color.Blue }, { "height", "5" },
            });
            var collection = facade.PlatformPipeline.ComponentFactory.CreatePlatformPipelineDataCollectionUntyped();
            collection.Add(converter.ConvertObjectToR3dm(new Point3d(1, 2, 3)), attributes);
            collection.Add(converter.ConvertObjectToR3dm(new Line(new Point3d(0, 0, 0), new Point3d(0, 0, 5))), null);
            var inclusion = facade.SdCommonComponentsFactory.CreateAttributeInclusionSettings();
            // All four flags are set so the name, layer, colour and the "height" user text reach
            // the baked point.
            inclusion.Layer = inclusion.Name = inclusion.ObjectColor = inclusion.UserText = true;
            // The context's object type is taken from the first queued item's value.
            var context = facade.PlatformPipeline.ComponentFactory.CreateContext(ParamDataStructure.Unknown, inclusion, "Objects", Guid.NewGuid(),
                ParamTypeCodes.Unknown, collection.First().Value.GetType());

            var console = Console.Out;
            var commandLine = new StringWriter();
            Console.SetOut(commandLine);
            try
            {
                Assert.Equal(2, facade.PlatformPipeline.Bake(collection, context).NumItems);
                // The bake command is queued for the UI thread and runs only when the loop goes
                // idle.
                UiThread.Idle(); // the bake command, handed to Rhino's UI thread, has run
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.Contains("Successfully baked 2 objects.", commandLine.ToString());
            var doc = RhinoDoc.ActiveDoc;
            var point = doc.Objects.Single(o => o.Geometry is Rhino.Geometry.Point);
            Assert.Equal(new Point3d(1, 2, 3), ((Rhino.Geometry.Point)point.Geometry).Location);
            Assert.Equal(new object[] { "top", "Box", Color.Blue.ToArgb(), "5" },
                new object[] { point.Attributes.Name, doc.Layers[point.Attributes.LayerIndex].Name, point.Attributes.ObjectColor.ToArgb(), point.Attributes.GetUserString("height") });
            // The second object, queued without attributes, is baked as a LineCurve.
            Assert.IsType<LineCurve>(doc.Objects.Single(o => o != point).Geometry);
        }
    }
}
