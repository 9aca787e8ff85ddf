/*
 * Exercises the Rhino side of the pipeline on a fresh active document. In the first test a
 * scripted pick feeds pipeline.Get, and its result is baked back through a bake command that the
 * host handler answers. The second test has the attribute converter resolve nested layer paths.
 * Both tests resolve from RhinoSdtfTests.Container and replace RhinoDoc.ActiveDoc, so each builds
 * its own document first.
 */
using System.Drawing;
using ElviDex.Common;
using ElviDex.Common.Attributes;
using ElviDex.Public.Model;
using ElviDex.Public.Pipeline;
using ElviDex.Common.Rhino.Attributes;
using ElviDex.Public.Rhino.Baking;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Runtime;
using SdRhCommon3dmLib;
using Xunit;

namespace ElviDex.Tests.IxvoNia
{
    /// <summary>
    /// Scripted answers and the active document are the stand-in's global state: tests using them share this collection.
    /// </summary>
    [Collection("Rhino host script")]
    public class RhinoPipelineTests
    {
        [Fact]
        public void PipelinePicksACurveAndBakesWithAttributes()
        {
            var container = RhinoSdtfTests.Container;
            var doc = RhinoDoc.Create(null);
            RhinoDoc.ActiveDoc = doc;
            var attributes = new ObjectAttributes { Name = "edge", LayerIndex = doc.Layers.Add("Walls", Color.Gray), ObjectColor = Color.Blue, ColorSource = ObjectColorSource.ColorFromObject };
            attributes.SetUserString("material", "oak");
            var line = new Line(new Point3d(0, 0, 0), new Point3d(3, 4, 0));
            var curveId = doc.Objects.AddLine(line, attributes);

            var pipeline = container.Resolve<IPlatformPipeline>();
            var inclusion = container.Resolve<ISdCommonComponentsFactory>().CreateAttributeInclusionSettings();
            // Only name, layer, object colour and user text are included, the four values checked
            // on the picked attributes.
            inclusion.Name = inclusion.Layer = inclusion.ObjectColor = inclusion.UserText = true;
            var getContext = pipeline.ComponentFactory.CreateContext(ParamDataStructure.LIST, inclusion, "Edges", Guid.NewGuid(), ParamTypeCodes.Line, null);

            // Two answers: the first Get picks the line, the second is cancelled.
            HostScript.Answer(curveId, HostScript.Cancel);
            var got = pipeline.Get(getContext);
            Assert.Equal(PlatformPipelineGetResultEnum.SUCCESS, got.Result);
            var picked = got.UntypedDataCollection.Single();
            var converter = container.Resolve<IRhCommon3dmConverter>();
            Assert.True(converter.IsR3dmObject(picked.Value));
            // The picked value is a stored geometry object that converts back to the same line.
            Assert.Equal(line, converter.ConvertObjectToRhinoCommon(picked.Value));
            var keys = container.Resolve<IReservedAttributeKeys>();
            // Attributes come back under the reserved keys, and user text under its own key.
            Assert.Equal(new object[] { "edge", "Walls", Color.Blue, "oak" },
                new[] { keys.Name, keys.Layer, keys.Color, "material" }.Select(k => picked.Attributes.ToDictionary()[k]));
            Assert.Equal(PlatformPipelineGetResultEnum.CANCEL, pipeline.Get(getContext).Result);

            // a bake command names itself to the repository and bakes what it holds, as the Stargate plug-in's ElviDexBake
            // does (under another name: that plug-in, once loaded by its tests, answers "-_ElviDexBake" itself)
            var repository = container.Resolve<IBakeRepository>();
            repository.BakeCommandName = "PipelineTestBake";
            // The handler accepts only the repository's command with the -_ prefix, and succeeds
            // only if Bake baked at least one object.
            HostScript.CommandHandler = (d, script) => script == "-_PipelineTestBake" && repository.Bake(d).Count > 0;
            // Deleting the original leaves the baked copy as the document's only object.
            doc.Objects.Delete(curveId, true);
            // With unknown structure and type code, the value's runtime type tells the pipeline
            // what it bakes.
            var bakeContext = pipeline.ComponentFactory.CreateContext(ParamDataStructure.Unknown, inclusion, "Edges", Guid.NewGuid(), ParamTypeCodes.Unknown, picked.Value.GetType());
            try
            {
                Assert.Equal(1, pipeline.Bake(got.UntypedDataCollection, bakeContext).NumItems);
                Host.UiThread.Idle(); // the bake command, handed to Rhino's UI thread, has run
            }
            finally
            {
                // Reset so that later tests do not reach this handler.
                HostScript.CommandHandler = null;
            }

            var baked = doc.Objects.Single();
            Assert.Equal(line, ((LineCurve)baked.Geometry).Line);
            Assert.Equal("edge", baked.Attributes.Name);
            Assert.Equal("Walls", doc.Layers[baked.Attributes.LayerIndex].Name);
            // Compared as ARGB because System.Drawing.Color equality also compares the
            // known-colour name, which a colour read back from the document may lack.
            Assert.Equal(Color.Blue.ToArgb(), baked.Attributes.ObjectColor.ToArgb());
            Assert.Equal(ObjectColorSource.ColorFromObject, baked.Attributes.ColorSource);
            Assert.Equal("oak", baked.Attributes.GetUserString("material"));
            // Baking empties the repository.
            Assert.Equal(0, repository.Count);
        }

        [Fact]
        public void NestedLayerPathsFindOrMakeTheLayersAndReportInvalidNames()
        {
            var container = RhinoSdtfTests.Container;
            var doc = RhinoDoc.Create(null);
            RhinoDoc.ActiveDoc = doc;
            var keys = container.Resolve<IReservedAttributeKeys>();
            var components = container.Resolve<ISdCommonComponentsFactory>();
            var inclusion = components.CreateAttributeInclusionSettings();
            inclusion.NestedLayer = true;
            var converter = container.Resolve<IRhObjectAttributeConverter>();
            // Builds attributes holding only the nested layer path and returns the layer index
            // that the converter picks for them.
            int LayerOf(string path, List<string> errors = null) => converter.ConvertSdObjectAttributesToRhinoObjectAttributes(
                components.CreateSdObjectAttributes(new Dictionary<string, object> { { keys.NestedLayer, path } }), inclusion, doc, errors).LayerIndex;

            // Spaces around :: are trimmed, and the missing layers on the path are created.
            var walls = LayerOf("Site :: Walls");
            Assert.Equal("Site::Walls", doc.Layers[walls].FullPath);
            // The same path again finds the existing layer instead of adding another.
            Assert.Equal(walls, LayerOf("Site::Walls"));
            // The parent layer made along the way is found by its own name.
            Assert.Equal(doc.Layers.FindName("Site").Index, LayerOf("Site"));

            var errors = new List<string>();
            // An invalid last segment is reported, and the object falls back to the deepest valid
            // layer, Site::Walls.
            Assert.Equal(walls, LayerOf("Site::Walls::(old)", errors));
            Assert.Equal(new[] { "Invalid layer name \"(old)\"." }, errors);
        }
    }
}
