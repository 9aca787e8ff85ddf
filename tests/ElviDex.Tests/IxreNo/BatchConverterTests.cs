/*
 * Runs the IxreNo plug-in's batch conversion command end to end inside the Rhino host. Each test
 * writes OBJ inputs and Excel workbooks into a fresh temporary folder, and Run queues the scripted
 * answers that the command's file dialogs consume. Run then captures the console while the script
 * runs on the UI thread and returns the command's last result. The tests check the GLB outputs,
 * the log file and the captured command line, and one test drives the options reader directly. The
 * plug-in is loaded once per class, and the host script handler and answer queue are static state.
 */
using System.IO.Compression;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Tests.DalraDor;
using Host;
using IxreNo;
using OfficeOpenXml;
using Rhino;
using Rhino.Commands;
using Rhino.Runtime;
using Rhino.UI;
using Xunit;

namespace ElviDex.Tests.IxreNo
{
    /// <summary>
    /// IxreNo.rhp loaded as the host loads it; sdGltfBatchConverter runs with the two workbooks (made here with EPPlus)
    /// answered to its file dialogs, and opens its OBJ inputs through the host's -_Open (OBJ groups become layers).
    /// </summary>
    [Collection("Rhino host script")]
    public class BatchConverterTests
    {
        /// <summary>
        /// Loaded once for all tests from the test output folder; Run asserts that it yielded a
        /// Rhino plug-in.
        /// </summary>
        static readonly LoadedPlugIn Loaded = PlugIns.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IxreNo.rhp"));

        /// <summary>
        /// A header row, then one row per material; the glass row has no BitmapTexture cell, so
        /// only concrete gets a texture.
        /// </summary>
        static readonly object[][] Materials =
        {
            new object[] { "ShortName", "Name", "Color", "Metalness", "Roughness", "Transparency", "BitmapTexture" },
            new object[] { "concrete", "Concrete", "(128,128,128)", 0.0, 0.9, 0.0, "textures/concrete.png" },
            new object[] { "glass", "Glass", "(200,220,255)", 0.1, 0.05, 0.6 },
        };

        /// <summary>
        /// Writes each (sheet, rows) pair into a new workbook; EPPlus cells are 1-based, so
        /// rows[r][c] goes to row r + 1, column c + 1.
        /// </summary>
        static void Workbook(string path, params (string sheet, object[][] rows)[] sheets)
        {
            using (var package = new ExcelPackage())
            {
                foreach (var (sheet, rows) in sheets)
                {
                    var worksheet = package.Workbook.Worksheets.Add(sheet);
                    for (int r = 0; r < rows.Length; r++)
                        for (int c = 0; c < rows[r].Length; c++)
                            worksheet.Cells[r + 1, c + 1].Value = rows[r][c];
                }
                package.SaveAs(new FileInfo(path));
            }
        }

        /// <summary>A folder with two OBJ files (a wall and a window pane, in the groups Walls and Glass) and the options workbook.</summary>
        static string Inputs()
        {
            // A GUID in the name gives each test its own folder, so outputs and logs from other
            // runs cannot satisfy the checks.
            var folder = Path.Combine(Path.GetTempPath(), "ixreno-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // Two groups of one quad each, named like the Walls and Glass columns of the
            // conversions sheets.
            const string obj = "g Walls\nv 0 0 0\nv 4 0 0\nv 4 0 3\nv 0 0 3\nf 1 2 3 4\ng Glass\nv 1 0.1 1\nv 3 0.1 1\nv 3 0.1 2\nv 1 0.1 2\nf 5 6 7 8\n";
            File.WriteAllText(Path.Combine(folder, "house1.obj"), obj);
            // Both inputs are identical, which lets the first test compare the two outputs byte
            // for byte.
            File.WriteAllText(Path.Combine(folder, "house2.obj"), obj);
            // Blocks has only its header row, and Meshing defines one option set named coarse.
            Workbook(Path.Combine(folder, "ExportOptionsPerLayer.xlsx"), ("Materials", Materials),
                ("Blocks", new[] { new object[] { "BlockName", "Replacement" } }),
                ("Meshing", new[] { new object[] { "Name", "GridMaxCount" }, new object[] { "coarse", 50 } }));
            return folder;
        }

        static Result Run(string folder, out string commandLine)
        {
            Assert.NotNull(Loaded.RhinoPlugIn);
            // the host answers -_Open (another test may have put its own handler in its place)
            HostScript.CommandHandler = RhinoCommands.Run;
            // Drops answers left by an earlier run, then queues this run's three: the options
            // workbook, the conversions workbook and OK to a message box.
            HostScript.Clear();
            HostScript.Answer(Path.Combine(folder, "ExportOptionsPerLayer.xlsx"), Path.Combine(folder, "Conversions.xlsx"), ShowMessageResult.OK);
            var output = new StringWriter();
            // Console output is captured for comparison with the log, and the finally restores it
            // even if the script throws.
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                UiThread.Run(() => RhinoApp.RunScript("sdGltfBatchConverter", false));
            }
            finally
            {
                Console.SetOut(console);
            }
            // Every queued answer must have been consumed; a leftover one means a dialog was not
            // shown.
            Assert.Equal(0, HostScript.PendingAnswers);
            commandLine = output.ToString();
            // Returns the result the command instance recorded on its last run.
            return IxreNoCommand.Instance.LastResult;
        }

        /// <summary>
        /// sRGB to linear above the standard's small linear segment: Linear(128) ≈ 0.2159 and
        /// Linear(255) = 1; the inputs here, 128, 200 and 220, all lie in that range.
        /// </summary>
        static double Linear(int srgb) => Math.Pow((srgb / 255.0 + 0.055) / 1.055, 2.4);

        [Fact]
        public void TwoConversionRowsGiveTwoGlbFilesWithTheWorkbooksMaterialsAndALog()
        {
            var folder = Inputs();
            // Columns after the fixed ones are layer names, each cell giving the material short
            // name for that layer.
            Workbook(Path.Combine(folder, "Conversions.xlsx"), ("Conversions", new[]
            {
                new object[] { "InputFileName", "OutputFileName", "OutputFilePath", "ZipOutputFile", "Walls", "Glass" },
                new object[] { "house1.obj", "house1.glb", "out", false, "concrete", "glass" },
                // the extension is guessed, the output folder taken from the row above
                new object[] { "house2", "house2.glb", null, true, "concrete", "glass" },
            }));

            Assert.Equal(Result.Success, Run(folder, out var commandLine));

            // house2 is read through gzip because its row sets ZipOutputFile.
            var plain = File.ReadAllBytes(Path.Combine(folder, "out", "house1.glb"));
            var gzipped = new MemoryStream();
            using (var gzip = new GZipStream(File.OpenRead(Path.Combine(folder, "out", "house2.glb")), CompressionMode.Decompress))
                gzip.CopyTo(gzipped);
            foreach (var json in new[] { Glb.Json(plain, 2), Glb.Json(gzipped.ToArray(), 2) })
            {
                // One material per primitive in mesh order: concrete for Walls, then glass.
                var materials = json["meshes"].SelectMany(m => m["primitives"]).Select(p => json["materials"][(int)p["material"]]["pbrMetallicRoughness"]).ToList();
                Assert.Equal(2, materials.Count);
                // Concrete's grey (128,128,128) becomes linear with alpha 1.
                Assert.Equal(new[] { Linear(128), Linear(128), Linear(128), 1.0 }, materials[0]["baseColorFactor"].Select(v => (double)v), new Tolerance());
                Assert.Equal(new[] { 0.0, 0.9 }, new[] { (double)materials[0]["metallicFactor"], (double)materials[0]["roughnessFactor"] });
                // Glass: 255 converts to exactly 1, and alpha 0.4 is 1 minus the transparency 0.6.
                Assert.Equal(new[] { Linear(200), Linear(220), 1.0, 0.4 }, materials[1]["baseColorFactor"].Select(v => (double)v), new Tolerance());
                Assert.Equal(new[] { 0.1, 0.05 }, new[] { (double)materials[1]["metallicFactor"], (double)materials[1]["roughnessFactor"] });
            }
            // After unzipping, house2 equals house1 byte for byte, since inputs, options and
            // output folder are the same.
            Assert.Equal(plain, gzipped.ToArray());
            // a texture beside the workbook is named relative to the output file
            Assert.Equal("../textures/concrete.png", (string)Glb.Json(plain, 2)["images"].Single()["uri"]);

            // the log file beside the conversions workbook holds what the command line showed of the run
            var log = File.ReadAllText(Path.Combine(folder, "Conversions_1.txt"));
            // Each line must appear both in the log and on the captured command line.
            foreach (var line in new[] { "Using export options \"glass\"", "glTF size after gzipping", "Done running batch conversion for 2 conversions" })
            {
                Assert.Contains(line, log);
                Assert.Contains(line, commandLine);
            }
        }

        [Fact]
        public void AShortNameMissingFromTheMaterialsSheetStopsTheRun()
        {
            var folder = Inputs();
            Workbook(Path.Combine(folder, "Conversions.xlsx"), ("Conversions", new[]
            {
                new object[] { "InputFileName", "OutputFileName", "Walls", "Glass" },
                new object[] { "house1.obj", "house1.glb", "brick", "glass" },
            }));

            Assert.Equal(Result.Failure, Run(folder, out var commandLine));
            // The unknown short name is reported together with the output file of its row.
            Assert.Contains("Unknown export options \"brick\" for conversion to file house1.glb", commandLine);
            Assert.Contains("Unknown export options \"brick\"", File.ReadAllText(Path.Combine(folder, "Conversions_1.txt")));
            // No output file is written next to the inputs.
            Assert.False(File.Exists(Path.Combine(folder, "house1.glb")));
        }

        [Fact]
        public void ASheetNamedOtherwiseFallsBackToTheFirstSheet()
        {
            var folder = Path.Combine(Path.GetTempPath(), "ixreno-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var workbook = Path.Combine(folder, "Options.xlsx");
            // The materials sheet is named Werkstoffe, neither of the names the reader looks for.
            Workbook(workbook, ("Werkstoffe", Materials), ("Blocks", new[] { new object[] { "BlockName", "Replacement" } }));

            var reader = new BakeForExportOptionsReaderExcel();
            Assert.True(reader.InitializeFromFile(workbook));
            // The fallback is reported in Messages, and initialisation still succeeds.
            Assert.Equal(new[] { "Worksheet 'Materials' or 'Materialien' not found, falling back to first worksheet named Werkstoffe" }, reader.Messages);
            // Short names become property names under BakeForExportOptions, in sheet order.
            Assert.Equal(new[] { "concrete", "glass" }, ((JObject)reader.ToJObject()["BakeForExportOptions"]).Properties().Select(p => p.Name));
        }

        /// <summary>
        /// Compares doubles within 1e-6; GetHashCode returns a constant so that values comparing
        /// equal always hash equal.
        /// </summary>
        class Tolerance : IEqualityComparer<double>
        {
            public bool Equals(double x, double y) => Math.Abs(x - y) < 1e-6;
            public int GetHashCode(double value) => 0;
        }
    }
}
