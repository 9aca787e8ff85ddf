/*
 * Loads parameter values into the active Grasshopper document from one of three sources: a JSON
 * export file the user picks, a platform saved state, or a model state named by a pasted URL. Each
 * path turns its source into parameter DTOs with SdGhInputUtil.CreateParamDto, obtains a geometry
 * backend context for the model where it can, and passes both to SetParameterValues. MakeReport
 * turns the per-parameter results into text. The report is shown on the Rhino UI thread, then the
 * canvas is refreshed and a new solution is scheduled. Failures before values are set are shown in
 * message boxes and end the operation.
 */
using Rhino.DocObjects;
using ElviDex.Newtonsoft.Json;
using ElviDex.Public.Interfaces.Grasshopper.Utilities;
using ElviDex.Public.Rhino.Ui;
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.PlatformBackend;
using ElviDex.SDK.PlatformBackend.DTO;
using DalraDor.Service.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Web;
using Rhino.UI;

namespace DalraDor.Service
{
    /// <summary>
    /// Keeps no mutable state of its own. Every call works on the active canvas document and the
    /// services reached through SdForGhIocContainer.
    /// </summary>
    public class LoadParameterValuesHandlerSingleton : ILoadParameterValuesHandler
    {
        /// <summary>
        /// Shape of the JSON export file: an object with "model_id" and a "parameters" array of
        /// objects with "id", "name" and "value". The JsonProperty attributes bind these lower-case
        /// keys.
        /// </summary>
        private class SdPlatformParameterExportDto
        {
            [JsonProperty("model_id")]
            public string ModelId { get; set; }

            [JsonProperty("parameters")]
            public List<SdPlatformParameterExportValueDto> Parameters { get; set; }
        }

        private class SdPlatformParameterExportValueDto
        {
            /// <summary>
            /// Read as a Guid, so an "id" that is not in GUID form makes deserialization fail, and
            /// LoadJsonFromFile reports it as a parse error.
            /// </summary>
            [JsonProperty("id")]
            public Guid Id { get; set; }

            [JsonProperty("name")]
            public string Name { get; set; }

            /// <summary>
            /// Kept as text and passed unchanged to CreateParamDto.
            /// </summary>
            [JsonProperty("value")]
            public string Value { get; set; }
        }

        /// <summary>
        /// Captions for the message boxes. Each entry point uses the caption that matches its
        /// source.
        /// </summary>
        private string DisplayJsonBoxTitle => "Load parameters from JSON";

        private string DisplaySavedOrModelStateBoxTitle => "Load parameters from state";
        private string DisplaySavedStateBoxTitle => "Load parameters from saved state";
        private string DisplayModelStateBoxTitle => "Load parameters from model state";

        /// <summary>
        /// Returns null when the dialog is cancelled, no file name is given, or reading or parsing
        /// fails. The last two cases have already shown an error, so callers only need to stop on
        /// null.
        /// </summary>
        private SdPlatformParameterExportDto LoadJsonFromFile()
        {
            var openFileDialog = new Rhino.UI.OpenFileDialog()
            {
                Filter = "JSON files (*.json)|*.json",
                DefaultExt = "json",
            };
            var result = openFileDialog.ShowOpenDialog();
            if (!result || String.IsNullOrEmpty(openFileDialog.FileName))
                return null;

            String text = null;
            try
            {
                text = File.ReadAllText(openFileDialog.FileName);
            }
            catch (Exception e)
            {
                RhinoUiUtils.DisplayError($"File {openFileDialog.FileName} could not be read: {e.Message}", DisplayJsonBoxTitle, SdForGhIocContainer.DocumentEditor);
                return null;
            }

            SdPlatformParameterExportDto dto = null;
            try
            {
                // Empty text or the literal null deserializes to null without throwing, so that
                // case also ends the load silently.
                dto = JsonConvert.DeserializeObject<SdPlatformParameterExportDto>(text);
            }
            catch (Exception e)
            {
                RhinoUiUtils.DisplayError($"Contents of file {openFileDialog.FileName} could not be parsed: {e.Message}", DisplayJsonBoxTitle, SdForGhIocContainer.DocumentEditor);
                return null;
            }

            return dto;
        }

        /// <summary>
        /// Counts matched, unmatched, set, context-requiring and failed entries, then writes a
        /// summary line followed by name lists. Example: 5 entries, 3 matched by id, 1 by name, 1
        /// unmatched, 3 set. This gives nMatch 4 and nNoMatch 1, so the summary is "Some of the
        /// parameters could not be matched." and "Some values of matched parameters could be set."
        /// </summary>
        private string MakeReport(IEnumerable<ISdGhInputUtilParamDto> dtos)
        {
            var count = dtos.Count();
            var nMatchById = dtos.Where(p => p.Status == ISdGhInputUtilParamDtoStatus.MatchedById).Count();
            var nMatchByName = dtos.Where(p => p.Status == ISdGhInputUtilParamDtoStatus.MatchedByName).Count();
            var nMatch = nMatchById + nMatchByName;
            var nNoMatch = dtos.Where(p => p.Status == ISdGhInputUtilParamDtoStatus.None).Count();
            var nSet = dtos.Where(p => p.ValueSet).Count();
            var nRequiresContext = dtos.Where(p => p.RequiresContext).Count();
            var nErrors = dtos.Where(p => p.Exception != null).Count();

            var sb = new StringBuilder();

            // An empty sequence has nNoMatch equal to count, both 0, so it reports "All parameters
            // could be matched." and nothing else.
            if (nNoMatch == 0)
                sb.AppendLine("All parameters could be matched.");
            else if (nNoMatch < count)
                sb.AppendLine("Some of the parameters could not be matched.");
            else
                sb.AppendLine("None of the parameters could be matched.");

            // When every entry is unmatched, only the first line is written. No name lists,
            // context notes or errors are added.
            if (nNoMatch < count)
            {
                // Compares the number of set values with the number of matched entries, so "All"
                // means nSet equals nMatch.
                if (nSet == nMatch)
                    sb.AppendLine("All values of matched parameters could be set.");
                else if (nSet > 0)
                    sb.AppendLine("Some values of matched parameters could be set.");
                else
                    sb.AppendLine("No values of matched parameters could be set.");

                if (nNoMatch > 0)
                {
                    // Each name is indented with a tab and listed one per line under its heading.
                    var noMatch = dtos.Where(p => p.Status == ISdGhInputUtilParamDtoStatus.None).Select(p => "\t" + p.Name);
                    sb.AppendLine($"\nParameters not matched:\n{String.Join("\n", noMatch)}");
                }

                if (nMatchById > 0)
                {
                    var matchedById = dtos.Where(p => p.Status == ISdGhInputUtilParamDtoStatus.MatchedById).Select(p => "\t" + p.Name);
                    sb.AppendLine($"\nParameters matched by id:\n{String.Join("\n", matchedById)}");
                }

                if (nMatchByName > 0)
                {
                    var matchedByName = dtos.Where(p => p.Status == ISdGhInputUtilParamDtoStatus.MatchedByName).Select(p => "\t" + p.Name);
                    sb.AppendLine($"\nParameters matched by name:\n{String.Join("\n", matchedByName)}");
                }

                // In the example above, nSet 3 is below nMatch 4, so the one matched entry whose
                // value was not set is listed here. Unmatched entries are left out of this list.
                if (nSet < nMatch)
                {
                    var notSet = dtos.Where(p => !p.ValueSet && p.Status != ISdGhInputUtilParamDtoStatus.None).Select(p => "\t" + p.Name);
                    sb.AppendLine($"\nThe values of the following matched parameters could not be set:\n{String.Join("\n", notSet)}");
                }

                if (nRequiresContext > 0)
                {
                    // Lists every entry flagged RequiresContext, whatever its match status.
                    var requiresContext = dtos.Where(p => p.RequiresContext).Select(p => "\t" + p.Name);
                    sb.AppendLine($"\nSetting the following parameters requires a user to be logged in:\n{String.Join("\n", requiresContext)}");
                }

                if (nErrors > 0)
                {
                    var errors = dtos.Where(p => p.Exception != null);
                    foreach (var error in errors)
                    {
                        // Writes one line per entry that carries an exception, using that
                        // exception's message.
                        sb.AppendLine($"\nError for parameter {error.Name}: {error.Exception.Message}");
                    }
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Entry point for loading from a JSON file. It checks for an open document before showing
        /// the file dialog, so no dialog appears when nothing could receive the values.
        /// </summary>
        public void LoadJsonParameters()
        {
            Grasshopper.Kernel.GH_Document doc = Grasshopper.Instances.ActiveCanvas?.Document;

            if (doc == null)
            {
                RhinoUiUtils.DisplayInfoMessage("Please open or create a document.", DisplayJsonBoxTitle, SdForGhIocContainer.DocumentEditor);
                return;
            }

            var dto = LoadJsonFromFile();
            if (dto == null) return;

            // The load itself is async, so it is handed to AsyncHelper.RunSync from this
            // synchronous entry point.
            SdForGhIocContainer.AsyncHelper.RunSync(() => LoadJsonParametersAsync(dto, doc));
        }

        private async Task LoadJsonParametersAsync(SdPlatformParameterExportDto dto, Grasshopper.Kernel.GH_Document doc)
        {
            // A file without a "parameters" array is treated as an empty list and ends in the "No
            // parameters found" message.
            var dtos = (dto.Parameters ?? new List<SdPlatformParameterExportValueDto>()).Select(p => SdForGhIocContainer.SdGhInputUtil.CreateParamDto(p.Id, p.Name, p.Value)).ToList();

            if (!dtos.Any())
            {
                RhinoUiUtils.DisplayInfoMessage("No parameters found in the file.", DisplayJsonBoxTitle, Grasshopper.Instances.DocumentEditor);
                return;
            }

            ElviDex.SDK.GeometryBackend.IGeometryBackendContext context = null;
            // A context is requested only if the user is already authenticated; this path never
            // prompts for login. When no context is obtained, SetParameterValues is called with
            // null and the report has no model header.
            if (SdForGhIocContainer.TalvoNor.AuthenticationClient.IsAuthenticated)
            {
                try
                {
                    context = await SdForGhIocContainer.GeometryBackendContextCache.GetContextAsync(dto.ModelId);
                }
                catch (Exception e)
                {
                    Console.WriteLine($"Could not get owner context for model {dto.ModelId}: {e.Message}");
                    // no hard fail, we can still try the operation without context
                }
            }

            // SetParameterValues returns one entry per DTO with its match status, set flag and any
            // exception, which MakeReport summarizes.
            var report = await SdForGhIocContainer.SdGhInputUtil.SetParameterValues(doc, dtos, context);
            var msg = MakeReport(report);
            // Only when a context was obtained is the model name and platform id placed above the
            // report.
            if( context != null )
                msg = $"Model: \"{context.ModelData.Model.Name}\" ({context.PlatformModelId}){Environment.NewLine}{Environment.NewLine}{msg}";

            // After the awaits, execution may continue off the UI thread, so the canvas refresh,
            // the dialog and the scheduling run through InvokeOnUiThread.
            Rhino.RhinoApp.InvokeOnUiThread(new Action(() =>
            {
                // Refresh the canvas to show the changed parameters
                Grasshopper.Instances.ActiveCanvas?.Refresh();

                Dialogs.ShowTextDialog(msg, "Load parameter values from JSON - results");

                // Trigger recalculation
                doc.ScheduleSolution(1);
            }));
        }

        /// <summary>
        /// Prompts for login through TalvoNor and returns false after showing the error if it
        /// throws. Both state-loading paths stop on false.
        /// </summary>
        private async Task<bool> Login()
        {
            try
            {
                await SdForGhIocContainer.TalvoNor.Login(false);
                return true;
            }
            catch (Exception e)
            {
                RhinoUiUtils.DisplayError($"Login failed: {e.Message}", DisplaySavedStateBoxTitle, SdForGhIocContainer.DocumentEditor);
                return false;
            }
        }


        /// <summary>
        /// Fetches the saved state without embedded fields and returns its Data. On failure it
        /// shows the error and returns null.
        /// </summary>
        private async Task<SavedStateDto> GetSavedState(string savedStateId)
        {
            try
            {
                return (await SdForGhIocContainer.TalvoNor.PlatformClient.SavedStateApi.Get(savedStateId,
                    Array.Empty<SavedStateGetEmbeddableFields>())).Data;
            }
            catch (Exception e)
            {
                RhinoUiUtils.DisplayError($"Could not get saved state: {e.Message}", DisplaySavedStateBoxTitle, SdForGhIocContainer.DocumentEditor);
                return null;
            }
        }

        /// <summary>
        /// Entry point for loading from a pasted URL. The input must be an absolute https URL whose
        /// query names either a saved state or a model state.
        /// </summary>
        public void LoadSavedStateParameters()
        {
            Grasshopper.Kernel.GH_Document doc = Grasshopper.Instances.ActiveCanvas?.Document;

            if (doc == null)
            {
                RhinoUiUtils.DisplayInfoMessage("Please open or create a document.", DisplaySavedOrModelStateBoxTitle, SdForGhIocContainer.DocumentEditor);
                return;
            }

            if (!Dialogs.ShowEditBox("Load saved state or model state", "Please enter the URL of a saved state or a model state", "", false, out string input))
                return;

            if (!Uri.TryCreate(input, UriKind.Absolute, out Uri uri))
            {
                RhinoUiUtils.DisplayInfoMessage("Please enter a valid URL.", DisplaySavedOrModelStateBoxTitle, SdForGhIocContainer.DocumentEditor);
                return;
            }

            if (uri.Scheme != Uri.UriSchemeHttps)
            {
                RhinoUiUtils.DisplayInfoMessage("Please enter a valid URL (scheme must be https).", DisplaySavedOrModelStateBoxTitle, SdForGhIocContainer.DocumentEditor);
                return;
            }


            // get saved-state parameter from uri
            var queryParameters = HttpUtility.ParseQueryString(uri.Query);
            // Example: a query of ?savedStateId=abc sets isSavedState. The "saved-state" key is
            // accepted as well.
            var isSavedState = queryParameters.AllKeys.Contains("saved-state") || queryParameters.AllKeys.Contains("savedStateId");
            var isModelState = queryParameters.AllKeys.Contains("modelStateId");

            if (!isSavedState && !isModelState)
            {
                RhinoUiUtils.DisplayInfoMessage("The URL is missing a \"savedStateId\" or \"modelStateId\" parameter. Please open a saved state or a model state on the ElviDex Platform and copy the full URL.", DisplaySavedStateBoxTitle, SdForGhIocContainer.DocumentEditor);
                return;
            }

            // When the query names both kinds, the saved state is chosen and the model state id is
            // ignored.
            if (isSavedState)
            {
                // If both saved-state keys are present, "saved-state" takes precedence.
                var savedStateId = queryParameters.AllKeys.Contains("saved-state") ? queryParameters["saved-state"] : queryParameters["savedStateId"];
                // The task is started but not awaited, so this method returns before loading
                // finishes. The async method rechecks the document and reports its own errors.
                LoadSavedStateParametersAsync(savedStateId);
                return;
            }

            if (isModelState)
            {
                var slug = queryParameters.AllKeys.Contains("slug") ? queryParameters["slug"] : uri.Segments.Last().TrimEnd('/');
                var modelStateId = queryParameters["modelStateId"];
                LoadModelStateParametersAsync(slug, modelStateId);
                return;
            }
        }

        /// <summary>
        /// Prompts for login before each fetch, unlike the JSON path. Failure to get the context
        /// ends the load here, because names and the model header both come from it.
        /// </summary>
        public async Task LoadSavedStateParametersAsync(string savedStateId)
        {
            Grasshopper.Kernel.GH_Document doc = Grasshopper.Instances.ActiveCanvas?.Document;
            if (doc == null)
            {
                RhinoUiUtils.DisplayInfoMessage("Please open or create a document.", DisplaySavedStateBoxTitle, SdForGhIocContainer.DocumentEditor);
                return;
            }

            if (!await Login()) return;

            SavedStateDto savedState = await GetSavedState(savedStateId);
            if (savedState == null) return;

            ElviDex.SDK.GeometryBackend.IGeometryBackendContext context = null;
            try
            {
                context = await SdForGhIocContainer.GeometryBackendContextCache.GetContextAsync(savedState.ModelId);
            }
            catch (Exception e)
            {
                RhinoUiUtils.DisplayError($"Could not get owner context for model: {e.Message}", DisplaySavedStateBoxTitle, SdForGhIocContainer.DocumentEditor);
                return;
            }

            // Each key must be a GUID string, since Guid.Parse throws otherwise. The display name
            // comes from the model's parameter definitions, or falls back to the key itself when
            // the model has no parameter with that key.
            var dtos = savedState.Parameters
                .Select(p =>
                {
                    var id = Guid.Parse(p.Key);
                    var parameter = context.ModelData.Parameters.ContainsKey(p.Key) ? context.ModelData.Parameters[p.Key] : null;
                    return SdForGhIocContainer.SdGhInputUtil.CreateParamDto(id, parameter == null ? p.Key : parameter.Name, p.Value);
                }).ToList();

            if (!dtos.Any())
            {
                RhinoUiUtils.DisplayInfoMessage("No parameter values defined by the saved state.", DisplaySavedStateBoxTitle, SdForGhIocContainer.DocumentEditor);
                return;
            }

            var report = await SdForGhIocContainer.SdGhInputUtil.SetParameterValues(doc, dtos, context);
            var msg = MakeReport(report);
            // Puts the saved state name and id, and the model name and id, above the report.
            msg = $"Saved state: \"{savedState.Name}\" ({savedState.Id}){Environment.NewLine}Model: \"{context.ModelData.Model.Name}\" ({savedState.ModelId}){Environment.NewLine}{Environment.NewLine}{msg}";

            Rhino.RhinoApp.InvokeOnUiThread(new Action(() =>
            {
                // Refresh the canvas to show the changed parameters
                Grasshopper.Instances.ActiveCanvas?.Refresh();

                Dialogs.ShowTextDialog(msg, "Load parameter values from saved state - results");

                // Trigger recalculation
                doc.ScheduleSolution(1);
            }));
        }

        /// <summary>
        /// Resolves the context from the slug, then fetches the model state through the backend's
        /// low-level API built from that context. Either failure shows an error and stops.
        /// </summary>
        public async Task LoadModelStateParametersAsync(string slug, string modelStateId)
        {
            Grasshopper.Kernel.GH_Document doc = Grasshopper.Instances.ActiveCanvas?.Document;
            if (doc == null)
            {
                RhinoUiUtils.DisplayInfoMessage("Please open or create a document.", DisplayModelStateBoxTitle, SdForGhIocContainer.DocumentEditor);
                return;
            }

            if (!await Login()) return;

            ElviDex.SDK.GeometryBackend.IGeometryBackendContext context = null;
            try
            {
                context = await SdForGhIocContainer.GeometryBackendContextCache.GetContextAsync(slug);
            }
            catch (Exception e)
            {
                RhinoUiUtils.DisplayError($"Could not get owner context for model: {e.Message}", DisplayModelStateBoxTitle, SdForGhIocContainer.DocumentEditor);
                return;
            }

            GeometryBackendModelStateDto modelState;
            try
            {
                modelState = (await context.GeometryBackendClient.CreateLowLevelApi(context).ModelState.Get(modelStateId)).ModelState;
            }
            catch (Exception e)
            {
                RhinoUiUtils.DisplayError($"Could not get model state: {e.Message}", DisplayModelStateBoxTitle, SdForGhIocContainer.DocumentEditor);
                return;
            }

            // Same mapping as for saved states: keys must be GUID strings, and unknown ids fall
            // back to the key as their name.
            var dtos = modelState.Parameters
                .Select(p =>
                {
                    var id = Guid.Parse(p.Key);
                    var parameter = context.ModelData.Parameters.ContainsKey(p.Key) ? context.ModelData.Parameters[p.Key] : null;
                    return SdForGhIocContainer.SdGhInputUtil.CreateParamDto(id, parameter == null ? p.Key : parameter.Name, p.Value);
                }).ToList();

            if (!dtos.Any())
            {
                RhinoUiUtils.DisplayInfoMessage("No parameter values defined by the model state.", DisplayModelStateBoxTitle, SdForGhIocContainer.DocumentEditor);
                return;
            }

            var report = await SdForGhIocContainer.SdGhInputUtil.SetParameterValues(doc, dtos, context);

            var msg = MakeReport(report);
            // The header shows the model state id and creation date along with the model name and
            // id.
            msg = $"Model state: \"{modelState.Id}\"{Environment.NewLine}Created at: {modelState.CreateDate}{Environment.NewLine}Model: \"{context.ModelData.Model.Name}\" ({modelState.ModelId}){Environment.NewLine}{Environment.NewLine}{msg}";

            Rhino.RhinoApp.InvokeOnUiThread(new Action(() =>
            {
                // Refresh the canvas to show the changed parameters
                Grasshopper.Instances.ActiveCanvas?.Refresh();

                Dialogs.ShowTextDialog(msg, "Load parameter values from model state - results");

                // Trigger recalculation
                doc.ScheduleSolution(1);
            }));
        }
    }
}
