using CyroNor.Service.Interfaces;
using ElviDex.SDK;
using ElviDex.SDK.GeometryBackend;
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.PlatformBackend;
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDex.Tests.TalvoNor;
using Grasshopper.GUI.Base;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using Host;
using Rhino.Geometry;
using Xunit;
using static ElviDex.Tests.CyroNor.CyroNorPlugIn;

namespace ElviDex.Tests.CyroNor
{
    /// <summary>
    /// The jobs of CyroNor.gha on the host's canvas against the backend stand-in (its model "Box": Width, Height, Label
    /// and Heights in, the branch width, height, volume out). The collection runs apart: the canvas is global state.
    /// </summary>
    [Collection("Backend")]
    public class CyroNorJobTests : IDisposable
    {
        private readonly BackendFixture backend;
        private ITalvoNor sdk;

        public CyroNorJobTests(BackendFixture backend)
        {
            this.backend = backend;
            Assert.Empty(Loaded.Messages);
        }

        /// <summary>Signing out forgets the refresh token the test stored.</summary>
        public void Dispose() => sdk?.Logout();

        private async Task<ModelPublicDto> SignInAndGetBox()
        {
            sdk = await SignIn(backend);
            return (await sdk.PlatformClient.ModelApi.Get("box")).Data;
        }

        private static string[] Texts(IGH_Component component, string output) => Data(component, output).Select(g => g?.ToString()).ToArray();

        private static IGH_Component ListModels(Canvas canvas)
        {
            var models = Add(canvas, "List Models");
            canvas.SetInput(models, "Filter", "box");
            return models;
        }

        /// <summary>A component of the model (by guid: hidden older ones have the same names) with the inputs given,
        /// inactive, solved once: it has added an input per model parameter.</summary>
        private static IGH_Component PlacedInactive(Canvas canvas, string guid, params (string input, object value)[] inputs)
        {
            var component = Add(canvas, guid);
            canvas.Wire(Canvas.Output(ListModels(canvas), "Model"), Canvas.Input(component, "Model"));
            canvas.SetInputs(inputs.Select(i => (Canvas.Input(component, i.input), i.value)).Append((Canvas.Input(component, "Active"), false)));
            canvas.Solve();
            return component;
        }

        [Fact]
        public async Task ModelsModelPropertiesAndSavedStatesAreListed()
        {
            var box = await SignInAndGetBox();
            await sdk.PlatformClient.SavedStateApi.Create(new SavedStateCreateDto { Name = "listed state", ModelId = box.Id, Visibility = VisibilityEnum.Private });
            var canvas = new Canvas();
            var models = ListModels(canvas);
            var properties = Add(canvas, "ElviDex Model Properties");
            var states = Add(canvas, "List Saved States");
            canvas.Wire(Canvas.Output(models, "Model"), Canvas.Input(properties, "Model"));
            canvas.Wire(Canvas.Output(models, "Model"), Canvas.Input(states, "Model"));
            canvas.Solve();

            // the category is the value list the component placed (My Models), the limit its default (10)
            Assert.Equal("mymodels", ((GH_ValueList)Canvas.Input(models, "Category").Sources.Single()).FirstSelectedItem.Value.ToString());
            Assert.Equal(new[] { "SD Model Box (box), private" }, Texts(models, "Model"));
            Assert.True(((global::CyroNor.Goo.ElviDexModelGoo)Canvas.Output(models, "Model").VolatileData.AllData(true).Single()).CastTo(out global::CyroNor.Models.ElviDexModel listed));
            Assert.Equal("box", listed.Slug);
            Assert.Equal(new[] { "Box", "box", box.Id, box.GeometryBackendId }, new[] { "Name", "Slug", "ID", "GUID" }.Select(o => Texts(properties, o).Single()));
            Assert.Contains("SD Saved State listed state, private", Texts(states, "Saved State"));
        }

        /// <summary>The state's Heights are an sdTF asset (a tree, as the plug-in writes one): read back through the asset
        /// pool's download, and computed (their sum is the height).</summary>
        [Fact]
        public async Task SavedStateInputsAndOutputs()
        {
            var box = await SignInAndGetBox();
            var facade = Facade;
            var context = await facade.GeometryBackendContextCache.GetContextAsync(box.Id, true);
            string Id(string name) => context.ModelData.Parameters.Values.Single(p => p.Name == name).Id;
            var heights = new Param_Number { NickName = "heights" };
            for (int i = 0; i < 3; i++)
                heights.AddVolatileData(new GH_Path(0), i, new GH_Number(i + 1));
            var asset = facade.GhStructureToSdtfAssetConverter.CreateAsset(new[] { facade.GhStructureToSdtfAssetConverter.CreateChunkData(heights) });
            var uploaded = (await facade.GeometryBackendClient.UploadSdtfAsset(context, new[] { new ParameterData(Id("Heights"), null, null, new ParameterDataAdvanced(asset, null)) })).Single();
            // two states: Saved State Outputs reads each state's sdTF in a task of its own
            foreach (var width in new[] { "20", "30" })
                await sdk.PlatformClient.SavedStateApi.Create(new SavedStateCreateDto
                {
                    Name = "state with heights " + width, ModelId = box.Id, Visibility = VisibilityEnum.Private,
                    Parameters = new Dictionary<string, string> { [Id("Width")] = width, [Id("Heights")] = uploaded.AdvancedValue.Asset.AssetId },
                });

            var canvas = new Canvas();
            var models = ListModels(canvas);
            var states = Add(canvas, "List Saved States");
            canvas.Wire(Canvas.Output(models, "Model"), Canvas.Input(states, "Model"));
            canvas.SetInput(states, "Filter", "with heights");
            var inputs = Add(canvas, "Saved State Inputs");
            var outputs = Add(canvas, "Saved State Outputs");
            canvas.Wire(Canvas.Output(states, "Saved State"), Canvas.Input(inputs, "Saved State"));
            canvas.Wire(Canvas.Output(states, "Saved State"), Canvas.Input(outputs, "Saved State"));
            canvas.Solve();
            // the first solution adds an output per model parameter (output chunk), the next fills them in
            Assert.Equal(new[] { "Width", "Height", "Label", "Heights", "Objects" }, inputs.Params.Output.Select(p => p.Name));
            canvas.Solve();

            Assert.Equal(new[] { "20", "30" }, Texts(inputs, "Width"));
            Assert.Equal(new[] { "5", "5" }, Texts(inputs, "Height"));
            Assert.Equal(new[] { "Box", "Box" }, Texts(inputs, "Label"));
            Assert.Equal(new[] { "1", "2", "3", "1", "2", "3" }, Texts(inputs, "Heights"));
            Assert.Equal(new[] { "20", "6", "2400", "30", "6", "5400" }, Texts(outputs, "Box"));
        }

        /// <summary>Grasshopper duplicates data on its way: a model goo's copy maps the model to itself, which no mapping
        /// configuration covers, so the mapper copies it.</summary>
        [Fact]
        public void ADuplicatedModelIsACopy()
        {
            var model = new global::CyroNor.Models.ElviDexModel { Title = "Box", Slug = "box", Visibility = "private" };
            var copy = ((global::CyroNor.Goo.ElviDexModelGoo)model.CreateGoo().Duplicate()).Value;
            Assert.NotSame(model, copy);
            Assert.Equal(("Box", "box", "private"), (copy.Title, copy.Slug, copy.Visibility));
        }

        /// <summary>A model's integer parameters, placed on the canvas as sliders, take the numbers of their kind.</summary>
        [Fact]
        public void IntegerParametersBecomeSlidersOfTheirKind()
        {
            GH_SliderAccuracy Accuracy(ParameterTypeEnum type) => ((GH_NumberSlider)Facade.SdGhParamUtilsExt.CreateGhParameter(new GeometryBackendParameterDto
            {
                Name = type.ToString(), Type = type, Visualization = ParameterVisualisationEnum.Slider, Min = 0, Max = 10, DecimalPlaces = 0,
            }, true)).Slider.Type;
            Assert.Equal(GH_SliderAccuracy.Integer, Accuracy(ParameterTypeEnum.Int));
            Assert.Equal(GH_SliderAccuracy.Even, Accuracy(ParameterTypeEnum.Even));
            Assert.Equal(GH_SliderAccuracy.Odd, Accuracy(ParameterTypeEnum.Odd));
        }

        [Fact]
        public async Task ComputationAddsInputsAndOutputsComputesAndKeepsItsResultsWhenInactive()
        {
            await SignInAndGetBox();
            var canvas = new Canvas();
            var models = ListModels(canvas);
            // the current Computation (a hidden older one has the same name)
            var computation = Add(canvas, "FFF364B9-00C6-4AE9-A302-A0D4D2BD3C87");
            canvas.Wire(Canvas.Output(models, "Model"), Canvas.Input(computation, "Model"));
            canvas.SetInput(computation, "Active", true);
            canvas.Solve();

            // inputs per parameter, fed by floating parameters with the defaults; an output per chunk; then computed
            Assert.Equal(new[] { "Model", "Active", "Width", "Height", "Label", "Heights", "Objects" }, computation.Params.Input.Select(p => p.Name));
            Assert.Equal(new[] { "Box", "Objects" }, computation.Params.Output.Select(p => p.Name));
            Assert.Equal("default state", canvas.Document.Objects.OfType<GH_Group>().Single().NickName);
            Assert.Equal(new[] { "10", "5", "500" }, Texts(computation, "Box"));

            canvas.SetInput(computation, "Width", 20);
            canvas.Solve();
            Assert.Equal(new[] { "20", "5", "2000" }, Texts(computation, "Box"));

            canvas.SetInput(computation, "Active", false);
            canvas.SetInput(computation, "Width", 30);
            canvas.Solve();
            Assert.Equal(new[] { "20", "5", "2000" }, Texts(computation, "Box"));
        }

        /// <summary>Trees given to parameters of sdTF types become an sdTF asset each (one chunk), uploaded before the
        /// computation: the heights' sum is the box's height; the meshes come back in the output's Objects chunk, read here
        /// as the component reads it (its output is typed by the chunk's point, so it cannot hold meshes).</summary>
        [Fact]
        public async Task TreesOfSdtfParametersAreUploadedAndComputed()
        {
            var box = await SignInAndGetBox();
            var canvas = new Canvas();
            var computation = PlacedInactive(canvas, "FFF364B9-00C6-4AE9-A302-A0D4D2BD3C87");
            canvas.SetInput(computation, "Heights", 2, 3.5, 1.25);
            canvas.SetInput(computation, "Objects", "mesh:1,1,1", "mesh:2,0,0,3,1,1");
            canvas.SetInput(computation, "Active", true);
            canvas.Solve();
            Assert.Equal(new[] { "10", "6.75", "675" }, Texts(computation, "Box"));

            var context = await Facade.GeometryBackendContextCache.GetContextAsync(box.Id, true);
            var objects = Facade.GeometryBackendUtil.CreateParameterData(context.ModelData.Parameters.Values.Single(p => p.Name == "Objects"), Canvas.Input(computation, "Objects").VolatileData);
            var chunks = await global::CyroNor.CyroNorContainer.Container.Resolve<ISdGhSavedStateService>().GetOutputChunksAsync(box.Id, new[] { objects });
            var chunk = Facade.GhStructureToSdtfAssetConverter.ExtractChunkData(chunks.Single(c => c.ChunkDto.Name == "Objects").ChunkWrapper.Chunk);
            Assert.Equal(new[] { new Point3d(1, 1, 1), new Point3d(3, 1, 1) }, chunk.GH_Structure.AllData(true).OfType<GH_Mesh>().Select(m => m.Value.GetBoundingBox(true).Max));
        }

        [Fact]
        public async Task CreateSavedStateCreatesItOnThePlatform()
        {
            var box = await SignInAndGetBox();
            var canvas = new Canvas();
            var models = ListModels(canvas);
            var create = Add(canvas, "C4087C2A-B448-4C71-99B9-D31671AAC630");
            canvas.Wire(Canvas.Output(models, "Model"), Canvas.Input(create, "Model"));
            canvas.SetInput(create, "Name", "state one");
            canvas.SetInput(create, "Visibility", "private");
            canvas.SetInput(create, "Active", true);
            canvas.Solve();

            // the first pass adds the model's inputs (fed by the defaults), the next creates the state
            Assert.Equal(new[] { "SD Saved State state one, private" }, Texts(create, "Saved State"));
            var states = (await sdk.PlatformClient.SavedStateApi.Query<SavedStateDto>(filters: new[] { Queriable<SavedStateQuery>.Start.Property(s => s.Name).EqualTo("state one") })).Data.Result;
            var state = Assert.Single(states);
            Assert.Equal(box.Id, state.ModelId);
            Assert.Equal(VisibilityEnum.Private, state.Visibility);
            var context = await Facade.GeometryBackendContextCache.GetContextAsync(box.Id, true);
            Assert.Equal("10", state.Parameters[context.ModelData.Parameters.Values.Single(p => p.Name == "Width").Id]);

            canvas.SetInput(create, "Name", "four");
            canvas.Solve();
            Assert.Empty(Texts(create, "Saved State"));
            Assert.Equal(new[] { "Please provide a name with at least 5 characters." }, ((GH_Component)create).RuntimeMessages(GH_RuntimeMessageLevel.Error));

            // Visibility unwired: its default, public
            UiThread.Run(() => Canvas.Input(create, "Visibility").RemoveAllSources());
            canvas.SetInput(create, "Name", "state two");
            canvas.Solve();
            Assert.Equal(new[] { "SD Saved State state two, public" }, Texts(create, "Saved State"));
        }

        /// <summary>The heights' tree is uploaded as an sdTF asset, which the state's Heights names: computed, their sum is
        /// the height.</summary>
        [Fact]
        public async Task ASavedStateOfHeightsNamesTheirUploadedAsset()
        {
            await SignInAndGetBox();
            var canvas = new Canvas();
            var create = PlacedInactive(canvas, "C4087C2A-B448-4C71-99B9-D31671AAC630", ("Name", "state of heights"), ("Visibility", "private"));
            canvas.SetInput(create, "Heights", 2, 3.5, 1.25);
            canvas.SetInput(create, "Active", true);
            canvas.Solve();

            Assert.Equal(new[] { "SD Saved State state of heights, private" }, Texts(create, "Saved State"));
            var state = (await sdk.PlatformClient.SavedStateApi.Query<SavedStateDto>(filters: new[] { Queriable<SavedStateQuery>.Start.Property(s => s.Name).EqualTo("state of heights") })).Data.Result.Single();
            var context = await sdk.GeometryBackendClient.GetSessionContext("box", sdk.PlatformClient);
            var result = await sdk.GeometryBackendClient.ComputeOutputs(context, state.Parameters);
            Assert.Equal(6.75, result.ResultDto.Outputs.Values.Single().BoundingBoxMax[2]);
        }
    }
}
