/*
 * Builds Grasshopper definitions on the host's canvas from the loaded plug-in's attribute
 * components, solves them and reads the outputs back. The first test wires one chain: attributes
 * are built from keys and values, injected into a mesh, read back, have a value replaced and a key
 * removed, and get transforms attached. Helpers add components by name or id, list an output's
 * items, and take attributes from either an object that carries them or an attributes item.
 */
using ElviDex.Common.Attributes;
using ElviDex.Public.Grasshopper.Attributes;
using ElviDex.Public.Grasshopper.Parameters;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using GrasshopperHyperGooInfo.Goos;
using Host;
using Rhino.Geometry;
using Xunit;

namespace ElviDex.Tests.SdGhPublicLib
{
    /// <summary>
    /// The attribute components (008) on the host's canvas. The canvas is the host's global state: one collection.
    /// </summary>
    [Collection("Rhino host script")]
    public class AttributeComponentTests
    {
        private static GH_Component Add(Canvas canvas, string name) => (GH_Component)canvas.Add(name);

        /// <summary>
        /// AllData(false) keeps null items in the list.
        /// </summary>
        private static List<IGH_Goo> Data(IGH_Component component, string output) =>
            Canvas.Output(component, output).VolatileData.AllData(false).ToList();

        private static ISdGhObjectAttributes Attributes(IGH_Goo goo) =>
            goo is IHyperGoo hyper ? hyper.Attributes.Value : ((SdObjectAttributesGoo)goo).Value;

        public AttributeComponentTests()
        {
            // xUnit creates a new instance for each test, so every test first loads the plug-in if
            // needed and checks that it reported nothing.
            Assert.Empty(HyperGooPlugIn.Loaded.Messages);
        }

        [Fact]
        public void AttributesConstructedInjectedChangedAndReadBack()
        {
            var canvas = new Canvas();
            var construct = Add(canvas, "0702DA11-96B3-4601-90ED-A01BBD934571");
            canvas.SetInput(construct, "Keys", "material", "name");
            // The col: and text: prefixes choose the value types: the colour comes back as a
            // GH_Colour and the text as a string.
            canvas.SetInput(construct, "Values", "col:255,0,0", "text:wall");
            var inject = Add(canvas, "Inject Attributes");
            canvas.SetInput(inject, "Object", "mesh:1,2,3");
            canvas.Wire(Canvas.Output(construct, "Attributes"), Canvas.Input(inject, "Attributes"));
            var deconstruct = Add(canvas, "Deconstruct Attributes");
            canvas.Wire(Canvas.Output(construct, "Attributes"), Canvas.Input(deconstruct, "Object"));
            var extract = Add(canvas, "Extract Attributes");
            canvas.Wire(Canvas.Output(inject, "Object"), Canvas.Input(extract, "Object"));
            var modify = Add(canvas, "Add/Modify/Remove Key-Value Pair");
            canvas.Wire(Canvas.Output(inject, "Object"), Canvas.Input(modify, "Object"));
            canvas.SetInput(modify, "Key", "name");
            canvas.SetInput(modify, "Value", "text:door");
            var remove = Add(canvas, "Add/Modify/Remove Key-Value Pair");
            canvas.Wire(Canvas.Output(modify, "Object"), Canvas.Input(remove, "Object"));
            canvas.SetInput(remove, "Key", "material");
            var nothing = new GH_Structure<IGH_Goo>();
            // One null item on path {0}; a null value makes the component remove the key instead
            // of setting it.
            nothing.Append(null, new GH_Path(0));
            var nullItem = canvas.Add(new Param_GenericObject());
            nullItem.SetPersistentData(nothing);
            canvas.Wire(nullItem, Canvas.Input(remove, "Value"));
            var attach = Add(canvas, "Attach Transformations");
            canvas.Wire(Canvas.Output(remove, "Object"), Canvas.Input(attach, "Geometry"));
            // Three transforms, stored together under the reserved transform key.
            canvas.SetInput(attach, "Transform", Transform.Translation(1, 0, 0), Transform.Translation(0, 2, 0), Transform.Scale(Point3d.Origin, 3));
            // One solve computes the whole chain.
            canvas.Solve();

            Assert.Equal(new[] { "material", "name" }, Data(deconstruct, "Keys").Select(g => g.ToString()));
            var values = Data(deconstruct, "Values");
            Assert.Equal(System.Drawing.Color.FromArgb(255, 0, 0).ToArgb(), ((GH_Colour)values[0]).Value.ToArgb());
            Assert.Equal("wall", values[1].ToString());

            var injected = Assert.IsAssignableFrom<IHyperGoo>(Data(inject, "Object").Single());
            Assert.Equal(24, ((GH_Mesh)injected).Value.Vertices.Count);
            Assert.Equal(new[] { "material", "name" }, Attributes(Data(extract, "Attributes").Single()).UserDictionary.Keys);

            Assert.Equal("door", Attributes(Data(modify, "Object").Single()).UserDictionary["name"].ToString());
            // Replacing an existing key is allowed but raises this warning.
            Assert.Contains("Replacing attribute value for key name.", modify.RuntimeMessages(GH_RuntimeMessageLevel.Warning));
            Assert.Equal(new[] { "name" }, Attributes(Data(remove, "Object").Single()).UserDictionary.Keys);

            var keys = HyperGooPlugIn.Container.Resolve<IReservedAttributeKeys>();
            var attached = Attributes(Data(attach, "Geometry").Single());
            // The transform key is added after the existing name key.
            Assert.Equal(new[] { "name", keys.Transform }, attached.UserDictionary.Keys);
            Assert.Equal(3, ((SdTransformListGoo)attached.UserDictionary[keys.Transform]).Value.Count);
        }

        [Fact]
        public void ExtraKeysTakeTheLastValueAndAPlainObjectHasNoAttributes()
        {
            var canvas = new Canvas();
            var construct = Add(canvas, "Construct Attributes");
            canvas.SetInput(construct, "Keys", "a", "b", "c");
            canvas.SetInput(construct, "Values", "1", "2");
            var extract = Add(canvas, "Extract Attributes");
            canvas.SetInput(extract, "Object", "mesh:1,1,1");
            canvas.Solve();

            var attributes = Attributes(Data(construct, "Attributes").Single()).UserDictionary;
            // Three keys but two values, so the last value, 2, is reused for c.
            Assert.Equal(new[] { "1", "2", "2" }, attributes.Values.Select(v => v.ToString()));
            // A mesh without attributes gives no output and raises an error instead.
            Assert.Empty(Data(extract, "Attributes"));
            Assert.Equal(new[] { "Provide an object with ElviDex attributes, or a ElviDex attributes object." }, extract.RuntimeMessages(GH_RuntimeMessageLevel.Error));
        }
    }
}
