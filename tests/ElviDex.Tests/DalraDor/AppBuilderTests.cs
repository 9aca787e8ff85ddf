/*
 * Builds App Builder component graphs on a Canvas the way a user wires them, solves, and checks
 * the result. The first test assembles containers, tabs, widgets, controls and a line chart, reads
 * the App component's JSON through ISdJsonOutput, then exports it from the component's context
 * menu, with the host answering with a temporary file path, and compares the file to the in-memory
 * JSON. The second test places Container Properties and checks that only the unparseable CSS size
 * raises an error.
 */
using System.Windows.Forms;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.Model;
using Grasshopper.Kernel;
using Host;
using Rhino.Runtime;
using Xunit;

namespace ElviDex.Tests.DalraDor
{
    /// <summary>
    /// The App Builder components wired on the host's canvas, as a user builds an app. The canvas is global: one collection.
    /// </summary>
    [Collection("Rhino host script")]
    public class AppBuilderTests
    {
        /// <summary>
        /// Each fact runs on its own instance, so each one wires its components onto a new Canvas.
        /// </summary>
        private readonly Canvas canvas = new Canvas();

        /// <summary>
        /// Fails every test up front if the plug-in reported messages while loading, before any
        /// component is placed.
        /// </summary>
        public AppBuilderTests()
        {
            Assert.Empty(DalraDorPlugIn.Loaded.Messages);
        }

        /// <summary>
        /// Places a component by its name and sets the given inputs in the order they are listed,
        /// so repeated pairs such as the two Keys are applied in sequence.
        /// </summary>
        private IGH_Component Add(string name, params (string input, object value)[] inputs)
        {
            var component = (IGH_Component)canvas.Add(name);
            foreach (var (input, value) in inputs)
                canvas.SetInput(component, input, value);
            return component;
        }

        private void Wire(IGH_Component from, string output, IGH_Component to, string input) =>
            canvas.Wire(Canvas.Output(from, output), Canvas.Input(to, input));

        [Fact]
        public void AppJsonHoldsContainersTabsWidgetsAndControls()
        {
            var parameter = Add("Parameter Control", ("Name", "Width"));
            var browser = Add("Set Browser Location Action", ("URI", "https://example.com/next"));
            var action = Add("Action Control", ("Label", "Next"));
            // The browser action feeds the Action Control, which is why the control's JSON at
            // items[1] carries a nested setBrowserLocation definition.
            Wire(browser, "Action", action, "Action");
            var controls = Add("Controls Widget");
            // Wiring order sets the order of the controls list: the parameter control is expected
            // at items[0] and the action control at items[1].
            Wire(parameter, "Control", controls, "Controls");
            Wire(action, "Control", controls, "Controls");
            var settings = Add("Tab", ("Name", "Settings"));
            Wire(controls, "Widget", settings, "AppBuilder Widgets");
            var about = Add("Tab", ("Name", "About"));
            Wire(Add("Text Widget", ("Text", "text:Hello")), "Widget", about, "AppBuilder Widgets");
            Wire(Add("Image Widget", ("URI", "https://example.com/a.png")), "Widget", about, "AppBuilder Widgets");
            // The location given here becomes the container's name in the JSON, as asserted by
            // "right".
            var container = Add("Container", ("Location", "right"));
            Wire(settings, "AppBuilder Tab", container, "AppBuilder Tabs");
            Wire(about, "AppBuilder Tab", container, "AppBuilder Tabs");

            var set = Add("Chart Data Set", ("Keys", "x"), ("Keys", "y"));
            // Two series with two values each, first and first + 1: "a" gets 1 and 2, "b" gets 3
            // and 4.
            foreach (var (name, first) in new[] { ("a", 1.0), ("b", 3.0) })
            {
                var series = Add("Chart Data Series", ("Name", name), ("Color", "255,0,0"), ("Values", first), ("Values", first + 1));
                Wire(series, "Data series", set, "Series");
            }
            var chart = Add("Line Chart Widget", ("Name", "chart"));
            Wire(Add("Plot Settings"), "Plot Settings", chart, "Plot Settings");
            Wire(set, "Data set", chart, "Data Set");
            // A point location turns the floating container into "anchor3d", with its
            // props.location holding [1, 2, 3].
            var floating = Add("Floating Container", ("Location", "pt:1,2,3"));
            Wire(chart, "Widget", floating, "AppBuilder Widgets");

            // a container passed through another, whose location is left empty, keeps its name
            var passed = Add("Container");
            // The pass-through input is shown only after this menu item; the assert on "right"
            // checks that an empty location keeps the incoming container's name.
            Canvas.ClickMenuItem(passed, "Show more parameters");
            Wire(container, "AppBuilder Container", passed, "AppBuilder Container");

            var app = Add("App");
            // The App's Containers input order fixes the array order: the passed-through container
            // at index 0 and the floating one at index 1.
            Wire(passed, "AppBuilder Container", app, "Containers");
            Wire(floating, "AppBuilder Container", app, "Containers");
            canvas.Solve();

            Assert.True(((ISdJsonOutput)app).GetJsonData(out var json, out _, out _));
            Assert.Equal("1.0", (string)json["version"]);
            var right = json["containers"][0];
            Assert.Equal("right", (string)right["name"]);
            Assert.Equal(new[] { "Settings", "About" }, right["tabs"].Select(t => (string)t["name"]));
            var widget = right["tabs"][0]["widgets"].Single();
            Assert.Equal("controls", (string)widget["type"]);
            var items = widget["props"]["controls"];
            Assert.True(JToken.DeepEquals(JObject.Parse("{'type':'parameter','props':{'name':'Width'}}"), items[0]));
            Assert.True(JToken.DeepEquals(JObject.Parse("{'type':'action','props':{'label':'Next','definition':{'type':'setBrowserLocation','props':{'href':'https://example.com/next'}}}}"), items[1]));
            Assert.Equal(new[] { "text", "image" }, right["tabs"][1]["widgets"].Select(w => (string)w["type"]));
            var anchored = json["containers"][1];
            Assert.Equal("anchor3d", (string)anchored["name"]);
            Assert.Equal(new[] { 1.0, 2.0, 3.0 }, anchored["props"]["location"].Select(v => (double)v));
            var lineChart = anchored["widgets"].Single();
            Assert.Equal("lineChart", (string)lineChart["type"]);
            Assert.Equal(new[] { "a", "b" }, lineChart["props"]["data"]["series"].Select(s => (string)s["name"]));

            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
            var menu = new ToolStripDropDownMenu();
            ((GH_DocumentObject)app).AppendAdditionalMenuItems(menu);
            // Set before the click, so the file prompt raised by "Export json" is answered with
            // this path.
            HostScript.Answer(file);
            menu.Items.Cast<ToolStripItem>().Single(i => i.Text == "Export json").PerformClick();
            // The exported file must be structurally equal to the JSON the component returned
            // above.
            Assert.True(JToken.DeepEquals(json, JObject.Parse(File.ReadAllText(file))));
            File.Delete(file);
        }

        [Fact]
        public void AnInvalidCssUnitGivesTheParametersMessage()
        {
            // Width holds an unknown unit, while Height uses calc(), which the message lists as a
            // valid form.
            var props = Add("Container Properties", ("Width", "12 parsecs"), ("Height", "calc(100% - 20px)"));
            canvas.Solve();
            var width = (GH_ActiveObject)Canvas.Input(props, "Width");
            Assert.Equal("Invalid format for W: '12 parsecs'. Can be either in px (e.g. 100 or \"100px\"), rem (e.g. 1.5rem), em (e.g. 1em), % (e.g. 100%) or calc() (e.g. calc(100% - 20px)).",
                Assert.Single(width.RuntimeMessages(GH_RuntimeMessageLevel.Error)));
            Assert.Empty(((GH_ActiveObject)Canvas.Input(props, "Height")).RuntimeMessages(GH_RuntimeMessageLevel.Error));
        }
    }
}
