/*
 * Builds a move and a rotation animation, wires both into one Animation Event and checks the
 * event's JSON: the move keeps every default but its vector, and the rotation carries the angle,
 * duration and easing it was given. A fourth component, a move with duration 0, checks the error
 * path on the same canvas. Everything is placed before the single Solve call, so all inputs must
 * be set first.
 */
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.Grasshopper.Goos;
using Grasshopper.Kernel;
using Host;
using Xunit;

namespace ElviDex.Tests.DalraDor
{
    /// <summary>
    /// The animation components on the host's canvas (global state: one collection).
    /// </summary>
    [Collection("Rhino host script")]
    public class AnimationTests
    {
        /// <summary>
        /// xUnit makes a new instance per test, so each test gets a canvas of its own, and the
        /// collection keeps it from running alongside other host tests.
        /// </summary>
        private readonly Canvas canvas = new Canvas();

        private IGH_Component Add(string name) => (IGH_Component)canvas.Add(name);

        /// <summary>A vector as the components write it: a tuple, serialised with its items in order.</summary>
        private static IEnumerable<double> Xyz(JToken vector) => vector.Children<JProperty>().Select(p => (double)p.Value);

        [Fact]
        public void MoveAndRotateAnimationsMakeAnAnimationEvent()
        {
            // The plug-in must have loaded without messages, or the components named below may not
            // exist.
            Assert.Empty(DalraDorPlugIn.Loaded.Messages);
            var move = Add("Move Animation");
            canvas.SetInput(move, "Movement", "0,0,10");
            var rotate = Add("Rotation Animation");
            // π/2 radians, read back below as a rotationDegree of 90 to 9 decimal places.
            canvas.SetInput(rotate, "Angle", Math.PI / 2);
            canvas.SetInput(rotate, "Duration", 2000);
            canvas.SetInput(rotate, "Easing", "Quadratic.In");
            var animationEvent = Add("Animation Event");
            canvas.Wire(Canvas.Output(move, "Animation"), Canvas.Input(animationEvent, "Animation"));
            // Both animations feed one input, so transformations lists them in wiring order: index
            // 0 is the move, index 1 the rotation.
            canvas.Wire(Canvas.Output(rotate, "Animation"), Canvas.Input(animationEvent, "Animation"));
            canvas.SetInput(animationEvent, "Parent", "box");
            var wrong = Add("Move Animation");
            canvas.SetInput(wrong, "Duration", 0);
            canvas.Solve();

            // Single asserts that exactly one event came out of the two wired animations.
            var json = ((SdAnimationEventGoo)Canvas.Output(animationEvent, "Animation Event").VolatileData.AllData(false).Single()).Value.ToJObject();
            Assert.Equal(("box", false), ((string)json["parent"], (bool)json["reset"]));
            var (moved, rotated) = ((JObject)json["transformations"][0], (JObject)json["transformations"][1]);
            Assert.Equal(new[] { 0.0, 0, 10 }, Xyz(moved["translationVector"]));
            // Inputs left unset give a 5000 ms duration, no delay, no repeat or yoyo, and
            // Linear.None easing.
            Assert.Equal((5000, 0, false, false, "Linear.None"), ((int)moved["duration"], (int)moved["delay"], (bool)moved["repeat"], (bool)moved["yoyo"], (string)moved["easing"]));
            Assert.Equal(90, (double)rotated["rotationDegree"], 9);
            // Axis and pivot were never set, so they fall back to the Z axis and the origin.
            Assert.Equal(new[] { 0.0, 0, 1 }, Xyz(rotated["rotationAxis"]));
            Assert.Equal(new[] { 0.0, 0, 0 }, Xyz(rotated["pivot"]));
            Assert.Equal((2000, "Quadratic.In"), ((int)rotated["duration"], (string)rotated["easing"]));

            // a duration of 0 gives no animation
            Assert.Equal(new[] { "Duration must be > 0" }, ((GH_Component)wrong).RuntimeMessages(GH_RuntimeMessageLevel.Error));
            // AllData(true) skips nulls, so this asserts the failed component produced no
            // animation item at all.
            Assert.Empty(Canvas.Output(wrong, "Animation").VolatileData.AllData(true));
        }
    }
}
