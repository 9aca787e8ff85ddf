using ElviDex.Public.Interfaces.Grasshopper.Utilities;
using ElviDex.SDK;
using ElviDex.SDK.PlatformBackend.DTO;
using Grasshopper.Kernel;
using Host;
using Rhino.Geometry;
using Xunit;
using SdForGhIocContainer = ElviDex.Public.Grasshopper.Utils.IocContainer;

namespace ElviDex.Tests.DalraDor
{
    /// <summary>
    /// The secret and interactive inputs on the host's canvas (global state: one collection). The secret comes from the
    /// plug-in's backend stand-in: the plug-in signs in with the refresh token the SDK keeps for its client id, which a
    /// sign-in with user and password under that client id stores.
    /// </summary>
    [Collection("Rhino host script")]
    public class InteractiveInputTests : IDisposable
    {
        private readonly Canvas canvas = new Canvas();
        private ITalvoNor sdk;

        /// <summary>Signing out forgets the refresh token the test stored, and leaves the plug-in signed out again.</summary>
        public void Dispose()
        {
            sdk?.Logout();
            SdForGhIocContainer.TalvoNor.Logout();
        }

        private IGH_Component Add(string name, string nickname)
        {
            var component = (IGH_Component)canvas.Add(name);
            component.NickName = nickname;
            return component;
        }

        private static List<object> Items(IGH_Component component, string output) =>
            Canvas.Output(component, output).VolatileData.AllData(true).Select(g => g.ScriptVariable()).ToList();

        [Fact]
        public async Task SecretFromThePlatformAndPointsAndGumballFromTheirDefaultsAndServerValues()
        {
            Assert.Empty(DalraDorPlugIn.Loaded.Messages);
            sdk = await DalraDorPlugIn.SignIn();
            await sdk.PlatformClient.UserSecretsApi.Create(new SecretDto { Key = "g11-token", Value = "s3cr3t" });

            var secret = Add("Secret Input", "SecretInput");
            var points = Add("Points Input", "Outline");
            var gumball = Add("Gumball Input", "Mover");
            var unnamed = Add("Points Input", "PointsInput");
            canvas.Solve();
            Assert.Equal(("Right-click", "Change my name!"), (((GH_Component)secret).Message, ((GH_Component)unnamed).Message));
            Assert.Empty(Items(points, "Points"));
            Assert.Empty(Items(gumball, "Names"));

            // the server sets the inputs' values by their nicknames; then the user picks the secret by its name (the
            // pick expires the component, and the document solves)
            var util = SdForGhIocContainer.SdGhInputUtil;
            var set = await util.SetParameterValues(canvas.Document, new[]
            {
                util.CreateParamDto(Guid.Empty, "Outline", "{\"points\": [[0,0,0], [4,0,0], [4,3,0]]}"),
                util.CreateParamDto(Guid.Empty, "Mover", "{\"names\": [\"box\"], \"transformations\": [[1,0,0,0, 0,1,0,0, 0,0,1,0, 5,6,7,1]]}"),
            });
            Assert.All(set, dto => Assert.True(dto.ValueSet && dto.ValueChanged, dto.Exception?.ToString()));
            Canvas.ClickMenuItem(secret, "Secret name", "1. g11-token");

            Assert.Equal(new object[] { "s3cr3t" }, Items(secret, "Secret"));
            var outline = (PolylineCurve)Items(points, "Points").Single();
            Assert.Equal(new[] { new Point3d(0, 0, 0), new Point3d(4, 0, 0), new Point3d(4, 3, 0), new Point3d(0, 0, 0) },
                Enumerable.Range(0, outline.PointCount).Select(outline.Point));
            Assert.Equal(new object[] { "box" }, Items(gumball, "Names"));
            Assert.Equal(Transform.Translation(5, 6, 7), (Transform)Items(gumball, "Transforms").Single());
        }
    }
}
