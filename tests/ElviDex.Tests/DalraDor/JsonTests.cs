/*
 * Builds a small Grasshopper graph on the shared canvas. One JSON text is parsed, read at
 * addresses, converted to a point, a circle and a colour, and given a new nested property, and a
 * truncated text is parsed to check its warning. Parse, Access and Convert each add one component
 * and wire it to the output of the one before, so every chain solves in the single canvas.Solve
 * call.
 */
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Host;
using Rhino.Geometry;
using Xunit;

namespace ElviDex.Tests.DalraDor
{
    /// <summary>
    /// The JSON components wired on the host's canvas. The canvas is global: one collection.
    /// </summary>
    [Collection("Rhino host script")]
    public class JsonTests
    {
        private readonly Canvas canvas = new Canvas();

        /// <summary>
        /// Flattens the output's volatile data in tree order. The null check keeps empty items,
        /// which the malformed parse yields as a single null.
        /// </summary>
        private static object[] Items(IGH_Component component, string output) =>
            Canvas.Output(component, output).VolatileData.AllData(false).Select(g => g?.ScriptVariable()).ToArray();

        private IGH_Component Parse(string json)
        {
            var parse = (IGH_Component)canvas.Add("Parse JSON");
            canvas.SetInput(parse, "JSON", "text:" + json);
            return parse;
        }

        private IGH_Component Access(IGH_Component parse, params string[] addresses)
        {
            var access = (IGH_Component)canvas.Add("Access JSON");
            canvas.Wire(Canvas.Output(parse, "Object"), Canvas.Input(access, "Object"));
            canvas.SetInput(access, "AddressString", addresses);
            return access;
        }

        private IGH_Component Convert(IGH_Component access)
        {
            var convert = (IGH_Component)canvas.Add("Convert JSON");
            canvas.Wire(Canvas.Output(access, "Property"), Canvas.Input(convert, "Object"));
            return convert;
        }

        [Fact]
        public void JsonParsedAccessedConvertedAndConstructed()
        {
            Assert.Empty(DalraDorPlugIn.Loaded.Messages);
            var parse = Parse("{'points':[[0,0,0],[1,2,3]],'name':'a','shapes':[{'type':'circle','data':{'center':[1,0,0],'radius':2}},{'type':'color','data':[255,0,0]}]}");
            var access = Access(parse, ".points[1]", ".name");
            var point = Convert(Access(parse, ".points[1]"));
            var shapes = Convert(Access(parse, ".shapes"));
            var construct = (IGH_Component)canvas.Add("Construct JSON");
            canvas.Wire(Canvas.Output(parse, "Object"), Canvas.Input(construct, "Object"));
            // Construct JSON writes 42 at the nested address .size.width of the parsed object, and
            // the asserts show that the existing name property is kept beside it.
            canvas.SetInput(construct, "Data", 42);
            canvas.SetInput(construct, "AddressString", ".size.width");
            // The text stops after "[1," so parsing fails: the component reports a warning and
            // outputs null rather than throwing.
            var malformed = Parse("{'points': [1,");
            canvas.Solve();

            // The address .points[1] gives the array [1,2,3] as three items, followed by the value
            // of .name, so four items arrive in address order.
            Assert.Equal(new[] { "1", "2", "3", "a" }, Items(access, "Property").Select(v => v.ToString()));
            Assert.Equal(new Point3d(1, 2, 3), Assert.IsType<Point3d>(Items(point, "Converted").Single()));
            var converted = Items(shapes, "Converted");
            var circle = Assert.IsType<Circle>(converted[0]);
            Assert.Equal((new Point3d(1, 0, 0), 2.0), (circle.Center, circle.Radius));
            Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), Assert.IsType<Color>(converted[1]).ToArgb());
            var constructed = (global::Newtonsoft.Json.Linq.JObject)Items(construct, "Object").Single();
            Assert.Equal(42, (int)constructed["size"]["width"]);
            Assert.Equal("a", (string)constructed["name"]);

            Assert.Null(Items(malformed, "Object").Single());
            Assert.StartsWith("Error parsing JSON string: ", Assert.Single(((GH_Component)malformed).RuntimeMessages(GH_RuntimeMessageLevel.Warning)));
        }
    }
}
