using DalraDor.Service;
using ElviDex.SDK;
using ElviDex.SDK.GeometryBackend.DTO.Request;
using ElviDex.SDK.PlatformBackend;
using ElviDex.SDK.PlatformBackend.DTO;
using Eto.Forms;
using Grasshopper.Kernel;
using Host;
using Xunit;
using SdForGhIocContainer = DalraDor.SdForGhIocContainer;

namespace ElviDex.Tests.DalraDor
{
    /// <summary>
    /// The ElviDex menu's Upload against the backend stand-in: its dialog (Eto) driven as a user drives it. The dialog is
    /// held as an Eto window: the test's closures and method signatures must not name the plug-in's types (see DalraDorPlugIn).
    /// </summary>
    [Collection("Rhino host script")]
    public class UploadTests : IDisposable
    {
        private readonly Canvas canvas = new Canvas();
        private ITalvoNor sdk;

        /// <summary>
        /// xUnit builds a new instance for each test, so this check runs before every test.
        /// </summary>
        public UploadTests()
        {
            Assert.Empty(DalraDorPlugIn.Loaded.Messages);
        }

        public void Dispose()
        {
            // Signing out lets the next test start signed out; the menu test reads whether the SDK
            // is signed in.
            sdk?.Logout();
            // Hidden dialogs are skipped by UploadWidgetShown, so a later Upload finds only the
            // dialog it opened.
            foreach (var window in Application.Instance.Windows.OfType<DashboardForm>())
                window.Visible = false;
        }

        /// <summary>What the dialog's status widget shows (its view model's messages, error and action buttons).</summary>
        private static (string Messages, string ErrorMessage, string Action1, string Action2) Status(Window dashboard)
        {
            var status = ((DashboardForm)dashboard).ViewModel.StatusWidget;
            return (status.Messages, status.ErrorMessage, status.Action1ButtonText, status.Action2ButtonText);
        }

        private static IEnumerable<Control> Controls(Window dashboard) => ((DynamicLayout)dashboard.Content).Children;

        /// <summary>
        /// The call runs on the thread pool, so its awaits can resume while this thread blocks for
        /// the result.
        /// </summary>
        private static T Sync<T>(Func<Task<T>> call) => Task.Run(call).GetAwaiter().GetResult();

        private static void Wait(Func<bool> done, Window dashboard = null)
        {
            var deadline = DateTime.UtcNow.AddSeconds(90);
            while (!done())
            {
                // On timeout the failure shows the dialog's messages, to tell where the upload
                // stalled.
                Assert.True(DateTime.UtcNow < deadline, dashboard == null ? "no dialog" : Status(dashboard).Messages);
                // Any error message in the dialog fails at once instead of waiting out the 90
                // seconds.
                Assert.True(dashboard == null || string.IsNullOrEmpty(Status(dashboard).ErrorMessage), dashboard == null ? null : Status(dashboard).ErrorMessage);
                Thread.Sleep(100);
            }
        }

        private static Window UploadWidgetShown() => Application.Instance.Windows.FirstOrDefault(w => w.Visible && Controls(w).OfType<UploadModelWidget>().Any());

        /// <summary>Upload in the ElviDex menu, then Upload in the dialog once it shows its upload widget.</summary>
        private static Window Upload()
        {
            DalraDorPlugIn.MenuItem("Upload").PerformClick();
            Wait(() => UploadWidgetShown() != null);
            // Looked up again after the wait, because the lambda's result is not kept.
            var dashboard = UploadWidgetShown();
            Controls(dashboard).OfType<UploadModelWidget>().Single().Children.OfType<Button>().Single(b => b.Text == "Upload").PerformClick();
            return dashboard;
        }

        [Fact]
        public void UploadCreatesAConfirmedModelAndANewVersionCopiesTheSettings()
        {
            sdk = Sync(DalraDorPlugIn.SignIn);
            var doc = canvas.Document;
            // The nickname becomes the parameter name looked up as "Width" after the first upload.
            canvas.Slider(1, 100, 10, 0).NickName = "Width";
            var path = Path.Combine(Path.GetTempPath(), "elvidex-upload-" + Guid.NewGuid().ToString("N").Substring(0, 8), "upload test.gh");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The document is saved first: the model title "upload test" is checked against this
            // file name, and the file is reopened at the end.
            Assert.True(new GH_DocumentIO(doc).SaveQuiet(path));
            var manager = SdForGhIocContainer.DocumentPayloadManager;

            // a new model: uploaded, checked and confirmed; its id is kept in the document's payload
            var dashboard = Upload();
            Wait(() => Status(dashboard).Action1 == "Finish model setup", dashboard);
            Assert.Contains("Your model has been confirmed.", Status(dashboard).Messages);
            // Single: after the first upload the payload holds exactly one platform model id.
            var first = Sync(() => sdk.PlatformClient.ModelApi.Get<ModelDto>(manager.GetDocumentPayload(doc, false).PlatformModelIds.Single().ToString())).Data;
            Assert.Equal(("upload test", ModelStatusEnum.Confirmed), (first.Title, first.Status));

            // the user finishes the setup in the browser: description, tags, a default value, published
            Sync(() => sdk.PlatformClient.ModelApi.Patch(first.Id, new ModelPatchDto { Description = "A box", Tags = new List<string> { "boxes" }, Status = ModelStatusEnum.Done }));
            var owner = Sync(() => sdk.GeometryBackendClient.GetContext(first.Id, sdk.PlatformClient, new[] { ModelTokenScopeEnum.GroupOwner }));
            var widthId = owner.ModelData.Parameters.Values.Single(p => p.Name == "Width").Id;
            Sync(() => sdk.GeometryBackendClient.CreateLowLevelApi(owner).Model.SetDefaultParams(owner.GeometryBackendModelId, new RequestCustomizationDto { [widthId] = "42" }));
            Rhino.RhinoApp.RaiseIdle();

            // a new version of it: the settings copied, published, and the slugs swapped when the user says so
            dashboard = Upload();
            // The second action button reads "Yes" only while the dialog asks whether to swap the
            // slugs.
            Wait(() => Status(dashboard).Action2 == "Yes", dashboard);
            Assert.Contains("Do you want to swap the slugs?", Status(dashboard).Messages);
            Controls(dashboard).OfType<Button>().Single(b => b.Visible && b.Text == "Yes").PerformClick();
            Wait(() => Status(dashboard).Action1 == "View model", dashboard);

            var payload = manager.GetDocumentPayload(doc, false);
            Assert.Empty(payload.PendingModelIds);
            // The first model keeps index 0 and the new version is appended at index 1.
            Assert.Equal(first.Id, payload.PlatformModelIds[0].ToString());
            var second = Sync(() => sdk.PlatformClient.ModelApi.Get<ModelDto>(payload.PlatformModelIds[1].ToString(), ModelGetEmbeddableFields.Tags)).Data;
            // Same slug as the first model: the slugs were swapped, and title, description, tags
            // and status were copied from it.
            Assert.Equal((first.Id, "upload test", "A box", "boxes", ModelStatusEnum.Done, first.Slug),
                (second.PrevId, second.Title, second.Description, second.Tags.Single().Name, second.Status, second.Slug));
            var copied = Sync(() => sdk.GeometryBackendClient.GetContext(second.Id, sdk.PlatformClient, new[] { ModelTokenScopeEnum.GroupView }));
            // The default of 42 set on the first model reached the new version's Width parameter.
            Assert.Equal("42", copied.ModelData.Parameters[widthId].Defval);

            // the second upload saved the document with the first model's id in its payload
            var saved = new GH_DocumentIO();
            Assert.True(saved.Open(path));
            // The saved value holds only the first id, because the file was written before the
            // second id was added.
            Assert.Equal(first.Id, saved.Document.ValueTable.GetValue("ElviDex.PlatformModelIds", ""));
            Directory.Delete(Path.GetDirectoryName(path), true);
        }
    }
}
