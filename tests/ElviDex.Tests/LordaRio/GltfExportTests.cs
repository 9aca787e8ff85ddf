/*
 * Runs the loaded plug-in's export command with queued command-line answers, then reads the JSON
 * back from the written binary glTF to check meshes, accessors and materials. Run is the one way
 * commands are started here: it clears and queues answers, runs the command on the active document
 * and checks that every answer was used. Each test calls NewDocument first, since the commands
 * work on RhinoDoc.ActiveDoc. The converter tests bypass the command and call the plug-in's
 * container-resolved converter directly, so each call sets its own flags instead of relying on the
 * remembered options.
 */
using System.Drawing;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.Rhino.Assets;
using ElviDex.Tests.DalraDor;
using Host;
using LordaRio;
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.FileIO;
using Rhino.Geometry;
using Rhino.PlugIns;
using Rhino.Runtime;
using Xunit;

namespace ElviDex.Tests.LordaRio
{
    /// <summary>
    /// LordaRio.rhp loaded as the host loads it; its commands run with scripted answers on the active document (the
    /// stand-in's global state). The plug-in keeps its export options between runs, as in Rhino: each run sets those it needs.
    /// </summary>
    [Collection("Rhino host script")]
    public class GltfExportTests
    {
        /// <summary>
        /// Loaded from the test output folder when the class is first used; Run asserts that the
        /// load produced a Rhino plug-in before any command runs.
        /// </summary>
        internal static readonly LoadedPlugIn Loaded = PlugIns.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LordaRio.rhp"));

        /// <summary>
        /// Clears any queued answers first, so leftovers from another test cannot feed this
        /// command, then queues these in prompt order.
        /// </summary>
        internal static Result Run(Command command, params object[] answers)
        {
            Assert.NotNull(Loaded.RhinoPlugIn);
            HostScript.Clear();
            HostScript.Answer(answers);
            RhinoApp.RunScript(command.EnglishName, false);
            // Every queued answer must have been read, so a renamed or dropped option leaves one
            // pending and fails here.
            Assert.Equal(0, HostScript.PendingAnswers);
            // RunScript's return value is ignored; the outcome comes from the command's
            // LastResult.
            return command.LastResult;
        }

        internal static RhinoDoc NewDocument()
        {
            // A document with no template, made active because the commands work on
            // RhinoDoc.ActiveDoc.
            var doc = RhinoDoc.Create(null);
            RhinoDoc.ActiveDoc = doc;
            return doc;
        }

        /// <summary>
        /// ColorFromObject makes ObjectColor the display colour, which is what
        /// MaterialSource=DisplayColor exports; the returned id is what the selection answers pass.
        /// </summary>
        internal static Guid AddMesh(RhinoDoc doc, Mesh mesh, Color colour, string name = null) => doc.Objects.AddMesh(mesh,
            new ObjectAttributes { Name = name, ObjectColor = colour, ColorSource = ObjectColorSource.ColorFromObject });

        /// <summary>
        /// A box from x0 to x1 along x and from 0 to 1 in y and z, one face per side; 4 vertices on
        /// each of 6 faces gives the 24 POSITION entries the tests expect.
        /// </summary>
        internal static Mesh Box(double x0, double x1) => Mesh.CreateFromBox(new Box(new BoundingBox(new Point3d(x0, 0, 0), new Point3d(x1, 1, 1))), 1, 1, 1);

        /// <summary>The JSON of a binary glTF file of the version given.</summary>
        internal static JObject Json(string file, int version) => Glb.Json(File.ReadAllBytes(file), version);

        static string TempFile(string name)
        {
            // A new folder per call, so files from different tests never meet and a test can list
            // the whole folder; the folders are left behind.
            var folder = Path.Combine(Path.GetTempPath(), "lordario-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, name);
        }

        /// <summary>
        /// The glTF 2.0 options, then Enter to close the option prompt; callers append the object
        /// ids and the file name.
        /// </summary>
        static readonly object[] Gltf2Options = { "Version=glTF2", "Materials=Yes", "MaterialSource=DisplayColor", "Normals=Yes", "ObjectNames=No", "Zip=No", HostScript.Enter };

        [Fact]
        public void TheExporterWritesGlbAndBinaryGltf1AndTheFileExportWritesTheSame()
        {
            var doc = NewDocument();
            var box = AddMesh(doc, Box(0, 1), Color.White);
            var red = AddMesh(doc, Box(2, 3), Color.Red);

            // glTF 2.0: written as GLB under the name with the ending .glb, as the exporter says on the command line
            var gltf = TempFile("model.gltf");
            Assert.Equal(Result.Success, Run(LordaRioCommand.Instance, Gltf2Options.Concat(new object[] { new[] { box, red }, gltf }).ToArray()));
            // glTF 2.0 output goes under the .glb ending, so model.gltf becomes model.glb in the
            // same folder.
            var gltf2File = Path.ChangeExtension(gltf, ".glb");
            var json = Json(gltf2File, 2);
            // The check below takes the second primitive to be the red box's.
            var primitives = json["meshes"].SelectMany(m => m["primitives"]).ToList();
            Assert.Equal(2, primitives.Count);
            Assert.All(primitives, p => Assert.NotNull(p["attributes"]["NORMAL"]));
            Assert.Equal(new[] { 24, 24 }, primitives.Select(p => (int)json["accessors"][(int)p["attributes"]["POSITION"]]["count"]));
            var redMaterial = json["materials"][(int)primitives[1]["material"]];
            // Color.Red's 255, 0, 0 with full alpha becomes the factors 1, 0, 0, 1.
            Assert.Equal(new[] { 1.0, 0, 0, 1 }, redMaterial["pbrMetallicRoughness"]["baseColorFactor"].Select(v => (double)v));

            // glTF 1.0 with the ElviDex extension: binary glTF 1.0 (KHR_binary_glTF) at the name given
            var gltf1File = TempFile("model.glb");
            // Only the version and the extension are answered; materials and normals stay as the
            // first run set them.
            Assert.Equal(Result.Success, Run(LordaRioCommand.Instance, "Version=glTF1", "glTFv1Extension=ElviDex", HostScript.Enter, new[] { box, red }, gltf1File));
            json = Json(gltf1File, 1);
            Assert.Contains("KHR_binary_glTF", json["extensionsUsed"].Select(e => (string)e));
            // In glTF 1.0, meshes is an object keyed by mesh id rather than an array, so the
            // primitives are read from the properties' values.
            Assert.Equal(2, json["meshes"].Children<JProperty>().SelectMany(m => m.Value["primitives"]).Count());

            // File > Export: the document through the export plug-in, as Rhino writes a .glb
            var exported = TempFile("document.glb");
            // File export prompts for the same options but does not go through Run, so the answers
            // are queued directly.
            HostScript.Answer(Gltf2Options);
            Assert.Equal(WriteFileResult.Success, PlugIn.ExportFile(exported, doc, new FileWriteOptions()));
            // The document holds only the two meshes the command exported, so the same options
            // must give byte-identical files.
            Assert.Equal(File.ReadAllBytes(gltf2File), File.ReadAllBytes(exported));
        }

        [Fact]
        public void AnExistingFileIsRefused()
        {
            var doc = NewDocument();
            var mesh = AddMesh(doc, Box(0, 1), Color.Red);
            var existing = TempFile("existing.glb");
            File.WriteAllText(existing, "keep");
            // The name already ends in .glb, so the output would land on the existing file; the
            // run ends in Failure instead.
            Assert.Equal(Result.Failure, Run(LordaRioCommand.Instance, Gltf2Options.Concat(new object[] { mesh, existing }).ToArray()));
            Assert.Equal("keep", File.ReadAllText(existing));
            // Nothing else was written either: this test's own folder still holds only the
            // original file.
            Assert.Equal(new[] { "existing.glb" }, Directory.GetFiles(Path.GetDirectoryName(existing)).Select(Path.GetFileName));
        }

        static IRhObjectToGeometryAssetConverter Converter => ((LordaRioPlugIn)Loaded.RhinoPlugIn).Container.Resolve<IRhObjectToGeometryAssetConverter>();

        /// <summary>
        /// Converts every object in the document with the given flags and returns the resulting
        /// JSON, or null when no asset is produced; messages collects the converter's notes and may
        /// be null.
        /// </summary>
        static JObject Convert(RhinoDoc doc, bool material, bool fromMaterial, bool normals, bool uvs, bool colours, bool names, bool gltf2, bool skipPartial, List<string> messages)
        {
            var asset = Converter.CreateGeometryAssetFromRhinoObjects(doc.Objects.ToList(), material, fromMaterial, normals, uvs, colours, names, false, gltf2, skipPartial, ref messages);
            if (asset == null)
                return null;
            var bytes = new MemoryStream();
            // Rewound before copying, because CopyTo reads from the current position.
            asset.Stream.Seek(0, SeekOrigin.Begin);
            asset.Stream.CopyTo(bytes);
            return Glb.Json(bytes.ToArray(), gltf2 ? 2 : 1);
        }

        [Fact]
        public void TheFlagsChooseTheVertexAttributesAndTheMaterialSource()
        {
            var doc = NewDocument();
            var mesh = Box(0, 1);
            foreach (var _ in mesh.Vertices)
                mesh.VertexColors.Add(Color.Green);
            var blue = new Rhino.DocObjects.Material { DiffuseColor = Color.Blue };
            // A red display colour and a blue material on the same object, so the material-source
            // flag alone decides which colour is exported.
            var attributes = new ObjectAttributes { ObjectColor = Color.Red, ColorSource = ObjectColorSource.ColorFromObject, MaterialIndex = doc.Materials.Add(blue), MaterialSource = ObjectMaterialSource.MaterialFromObject };
            attributes.SetUserString("metalness", "0.5");
            doc.Objects.AddMesh(mesh, attributes);

            // none of them: no normals (the material is flat shaded), no texture coordinates, no vertex colours; the
            // display colour with the metalness of the user text
            var json = Convert(doc, true, false, false, false, false, false, true, true, null);
            var primitive = json["meshes"][0]["primitives"].Single();
            // With normals, texture coordinates and colours all off, only POSITION is written.
            Assert.Equal(new[] { "POSITION" }, ((JObject)primitive["attributes"]).Properties().Select(p => p.Name));
            Assert.Equal(new[] { 1.0, 0, 0, 1 }, json["materials"][0]["pbrMetallicRoughness"]["baseColorFactor"].Select(v => (double)v));
            Assert.Equal(0.5, (double)json["materials"][0]["pbrMetallicRoughness"]["metallicFactor"]);

            // all of them, the colour from the object's material
            json = Convert(doc, true, true, true, true, true, false, true, true, null);
            primitive = json["meshes"][0]["primitives"].Single();
            // Sorted, because the order of the attributes is not part of what is checked.
            Assert.Equal(new[] { "COLOR_0", "NORMAL", "POSITION", "TEXCOORD_0" }, ((JObject)primitive["attributes"]).Properties().Select(p => p.Name).OrderBy(n => n));
            Assert.Equal(new[] { 0.0, 0, 1, 1 }, json["materials"][0]["pbrMetallicRoughness"]["baseColorFactor"].Select(v => (double)v));
        }

        [Fact]
        public void ABlockExportsItsPartsUnderItsNameWithItsTransformUnlessPartlyUnsupportedObjectsAreSkipped()
        {
            var doc = NewDocument();
            // The block holds a mesh named shaft and a line curve; glTF 2.0 can export only the
            // mesh.
            var definition = doc.InstanceDefinitions.Add("Post", "", Point3d.Origin,
                new GeometryBase[] { Box(0, 1), new LineCurve(new Point3d(0, 0, 0), new Point3d(0, 0, 5)) },
                new[] { new ObjectAttributes { Name = "shaft" }, new ObjectAttributes() });
            doc.Objects.AddInstanceObject(definition, Transform.Translation(10, 0, 0), new ObjectAttributes { Name = "post1" });

            // glTF 2.0 takes no curves: the block is only partly supported
            var messages = new List<string>();
            // With skipPartial set, the whole block is dropped, no asset is produced, and the
            // message counts 1 unsupported object out of 2.
            Assert.Null(Convert(doc, false, false, true, false, false, true, true, true, messages));
            Assert.Contains(messages, m => m.StartsWith("Skipping partially supported object") && m.Contains("1 of its 2 objects"));

            messages.Clear();
            var json = Convert(doc, false, false, true, false, false, true, true, false, messages);
            Assert.Contains(messages, m => m.Contains("leaving out 1 of its 2 objects"));
            var nodes = json["nodes"].ToList();
            // The instance becomes a node named post1, with one child named after the block's
            // mesh.
            var post = nodes.Single(n => (string)n["name"] == "post1");
            var shaft = nodes[(int)post["children"].Single()];
            Assert.Equal("shaft", (string)shaft["name"]);
            var meshNode = nodes.Single(n => n["mesh"] != null);
            // glTF matrices are column-major, so element 12 is the x translation, which is the
            // instance's 10.
            Assert.Equal(10.0, (double)meshNode["matrix"][12]);
            Assert.Single(json["meshes"].SelectMany(m => m["primitives"]));
        }
    }
}
