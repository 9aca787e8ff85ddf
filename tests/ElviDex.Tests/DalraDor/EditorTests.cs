using DalraDor.Editor;
using ElviDex.Public.Model;
using GH_IO.Serialization;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;
using Host;
using Rhino.Runtime;
using Rhino.Geometry;
using Xunit;
using SdForGhIocContainer = DalraDor.SdForGhIocContainer;

namespace ElviDex.Tests.DalraDor
{
    /// <summary>
    /// ElviDex Input and ElviDex Output on the host's canvas: the editor registry and the document payload.
    /// </summary>
    [Collection("Rhino host script")]
    public class EditorTests
    {
        private readonly Canvas canvas = new Canvas();

        public EditorTests()
        {
            // xUnit makes a new instance for each test, so each test loads the plug-in if needed
            // and checks the load reported nothing.
            Assert.Empty(DalraDorPlugIn.Loaded.Messages);
        }

        /// <summary>An input parameter added as a user adds one with the component's zoom buttons.</summary>
        private static IGH_Param AddInput(IGH_Component component)
        {
            var variable = (IGH_VariableParameterComponent)component;
            // A count of Params.Input.Count appends at the end. Register, maintenance and
            // OnParametersChanged follow in the order the zoom buttons use.
            var param = variable.CreateParameter(GH_ParameterSide.Input, component.Params.Input.Count);
            component.Params.RegisterInputParam(param);
            variable.VariableParameterMaintenance();
            component.Params.OnParametersChanged();
            return param;
        }

        private static string[] Names(IEnumerable<ISdParameterRepresentation> parameters) =>
            parameters.OrderBy(p => p.Name).Select(p => $"{p.Name} {p.TypeCode}").ToArray();

        /// <summary>An ElviDex Input of the sources Width (a slider at 4) and Label (a panel, "hello") and an ElviDex Output
        /// of Box (mesh boxes, each between two corners given), solved.</summary>
        private (GH_NumberSlider width, GH_Panel label, IGH_Component input, IGH_Component output) InputAndOutput(params Point3d[] corners)
        {
            var width = canvas.Slider(1, 10, 4, 0);
            width.NickName = "Width";
            var label = canvas.Panel("hello");
            label.NickName = "Label";
            var box = canvas.Add(new Param_Mesh { NickName = "Box" });
            // Corners are taken in pairs, box i from corners 2i and 2i+1, so four corners make two
            // boxes.
            box.SetPersistentData(Enumerable.Range(0, corners.Length / 2).Select(i => Mesh.CreateFromBox(new Box(new BoundingBox(corners[2 * i], corners[2 * i + 1])), 1, 1, 1)).ToArray());
            var input = (IGH_Component)canvas.Add("ElviDex Input");
            AddInput(input);
            canvas.Wire(width, input.Params.Input[0]);
            canvas.Wire(label, input.Params.Input[1]);
            var output = (IGH_Component)canvas.Add("ElviDex Output");
            canvas.Wire(box, output.Params.Input[0]);
            canvas.Solve();
            return (width, label, input, output);
        }

        [Fact]
        public void InputsAndOutputsRegisterAndStayInThePayloadOfAWrittenDocument()
        {
            var (width, label, input, output) = InputAndOutput(Point3d.Origin, new Point3d(1, 2, 3));

            var doc = canvas.Document;
            Assert.Same(input, SdForGhIocContainer.SdEditorComponentRegistry.GetInputComponents(doc.DocumentID).Single());
            Assert.Same(output, SdForGhIocContainer.SdEditorComponentRegistry.GetOutputComponents(doc.DocumentID).Single());
            // The Input's parameters take the nicknames of their sources, in wiring order.
            Assert.Equal(new[] { "Width", "Label" }, input.Params.Input.Select(p => p.NickName));

            // the document's payload (a glTF version chosen) saved with it when Rhino is idle; the document written to an
            // archive, closed, and read from the archive into the document opened again
            var manager = SdForGhIocContainer.DocumentPayloadManager;
            var payload = manager.GetDocumentPayload(doc, true);
            payload.SetGltfVersion(DocumentPayloadGltfVersionEnum.Gltf1);
            manager.SaveDocumentPayload(doc, payload);
            // The payload is saved only when Rhino is idle. Raising idle before writing the
            // archive puts it into the archive.
            Rhino.RhinoApp.RaiseIdle();
            var archive = new GH_Archive();
            Assert.True(archive.AppendObject(doc, "Definition"));
            // Removing the original makes the document opened below come only from the archive.
            Instances.DocumentServer.RemoveDocument(doc);
            var read = new GH_Archive();
            Assert.True(read.Deserialize_Xml(archive.Serialize_Xml()));
            var opened = new GH_Document();
            Assert.True(read.ExtractObject(opened, "Definition"));
            Instances.DocumentServer.AddDocument(opened);

            var reopened = manager.GetDocumentPayload(opened, false);
            Assert.Equal(DocumentPayloadGltfVersionEnum.Gltf1, reopened.GltfVersion);
            Assert.Equal(new[] { "Label String", "Width Float" }, Names(reopened.InputParameters));
            // The sources' guids survive the archive: Label's, then Width's, in name order.
            Assert.Equal(new[] { label.InstanceGuid, width.InstanceGuid }, reopened.InputParameters.OrderBy(p => p.Name).Select(p => p.Guid));
            Assert.Equal(new[] { "Box Mesh" }, Names(reopened.OutputParameters));
            var inputs = SdForGhIocContainer.SdEditorComponentRegistry.GetInputComponents(opened.DocumentID);
            // A new component instance is read back, so it is compared by InstanceGuid, not by
            // reference.
            Assert.Equal(input.InstanceGuid, inputs.Single().InstanceGuid);
            // Each input parameter is grouped under the Input component that holds it.
            Assert.All(reopened.InputParameters, p => Assert.Equal(input.InstanceGuid, p.GroupGuid));
        }

        [Fact]
        public void SaveSdtfAndGltfWriteTheSourcesAndLoadSdtfPlacesThemOnTheCanvas()
        {
            var (_, _, input, output) = InputAndOutput(Point3d.Origin, new Point3d(1, 2, 3), new Point3d(5, 0, 0), new Point3d(6, 1, 1));

            // the output's glTF 2.0: a GLB of both meshes (24 vertices each)
            var gltf = DalraDorPlugIn.SavedGltf(output);
            Assert.Equal(new[] { 24, 24 }, gltf["meshes"].SelectMany(m => m["primitives"]).Select(p => (int)gltf["accessors"][(int)p["attributes"]["POSITION"]]["count"]));

            // the input's sdTF, loaded by ElviDex > Load sdTF into a new document: a group named after the file holding a
            // parameter per source with its value
            var sdtf = Path.Combine(Path.GetTempPath(), "sources-" + Guid.NewGuid().ToString("N") + ".sdtf");
            // Saved deletes its own file, so the bytes are written to a new .sdtf path for the
            // load dialog to open.
            File.WriteAllBytes(sdtf, DalraDorPlugIn.Saved(input, "Save sdTF", ".sdtf"));
            var loaded = new Canvas();
            HostScript.Answer(sdtf);
            // The canvas made just before is the one the menu item loads into, with the queued
            // path as the dialog's answer.
            Dialogs.Menu(new[] { "ElviDex", "Load sdTF" });
            Assert.Equal(Path.GetFileName(sdtf), loaded.Document.Objects.OfType<GH_Group>().Single().NickName);
            // Keyed by nickname: ToDictionary throws if two parameters share one.
            Dictionary<string, string> Values(IEnumerable<IGH_Param> ps) => ps.ToDictionary(p => p.NickName, p => p.VolatileData.AllData(true).Single().ToString());
            var values = Values(loaded.Document.Objects.OfType<IGH_Param>());
            Assert.Equal(new Dictionary<string, string> { { "Width", "4" }, { "Label", "hello" } }, values);

            // the same file loaded by an Input's own "Load sdTF": the values reach its new inputs through the solution it starts
            var own = (IGH_Component)loaded.Add("ElviDex Input");
            HostScript.Answer(sdtf);
            // The Input's own context menu item, loading the same file into this component's
            // inputs.
            Canvas.ClickMenuItem(own, "Load sdTF");
            Assert.Equal(values, Values(own.Params.Input));
        }

        [Fact]
        public void ASecondSourceWithTheSameNameGivesTheComponentsWarning()
        {
            var first = canvas.Slider(1, 10, 4, 0);
            var second = canvas.Slider(1, 10, 5, 0);
            first.NickName = second.NickName = "Width";
            var input = (IGH_Component)canvas.Add("ElviDex Input");
            AddInput(input);
            canvas.Wire(first, input.Params.Input[0]);
            canvas.Wire(second, input.Params.Input[1]);
            canvas.Solve();

            // The warning names the duplicated nickname.
            Assert.Contains("[PARAM-HAS-SAME-NAME-AS-OTHER-PARAM-IN-GH]-[name: Width]: ", ((GH_Component)input).RuntimeMessages(GH_RuntimeMessageLevel.Warning));
            // Both sources are still registered in the payload despite sharing a name.
            Assert.Equal(2, SdForGhIocContainer.DocumentPayloadManager.GetDocumentPayload(canvas.Document, false).InputParameters.Count);
        }
    }
}
