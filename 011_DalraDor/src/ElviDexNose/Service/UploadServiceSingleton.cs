/*
 * Uploads a saved Grasshopper document to the ElviDex platform and guides the user through a
 * dashboard window, from login and lookups to the upload itself, the model check and any follow-up
 * choices. UploadDocument is the entry point: it logs in, loads and caches the user and the
 * non-deleted backend systems, then reads the document payload to pick either a continue widget
 * for pending models or an upload widget. The upload widget's event runs DoUpload, which saves the
 * document, switches the user's backend system, uploads the file, polls the check status and then
 * branches on pending, confirmed or denied. Confirmed models go through
 * ContinueSetupOfConfirmedModel, which either sends the user to browser setup or copies settings
 * from the previous model and offers a slug swap. The payload's pending and platform model id
 * lists carry progress between sessions, and the two caches are cleared on every authentication
 * status change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Grasshopper.Kernel;
using ElviDex.Public.Interfaces.Grasshopper.IO;
using ElviDex.Public.Model;
using ElviDex.Public.Rhino.Ui;
using ElviDex.SDK;
using ElviDex.SDK.GeometryBackend;
using ElviDex.SDK.GeometryBackend.DTO.Request;
using ElviDex.SDK.GeometryBackend.Client;
using ElviDex.SDK.Authentication;
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDex.SDK.PlatformBackend;
using ElviDex.SDK.Util;
using DalraDor.Service.Interfaces;
using GeometryModelStatusEnum = ElviDex.SDK.GeometryBackend.DTO.ModelStatusEnum;

namespace DalraDor.Service
{
    public partial class UploadServiceSingleton : IUploadService
    {
        // Number of backend systems to query
        private const int NUM_OF_BACKENDS_TO_QUERY = 100;
        // Number of models to query
        private const int NUM_OF_MODELS_TO_QUERY = 10;

        /// <summary>
        /// Title of the message box shown when the document has no file path yet.
        /// </summary>
        private const string MessageBoxTitle = "ElviDex Upload";

        /// <summary>
        /// Lazily filled lookups where null means not fetched yet; the constructor's handler resets
        /// both on every authentication status change, so data from an earlier sign-in is not
        /// reused.
        /// </summary>
        private UserDto _UserCached = null;
        private List<BackendSystemDto> _BackendSystemsCached = null;

        /// <summary>
        /// Besides storing the facade, the constructor subscribes to authentication changes, so
        /// each cache lives for one sign-in at most.
        /// </summary>
        public UploadServiceSingleton(IExternalServices externalServicesFacade)
        {
            ExternalServicesFacade = externalServicesFacade;

            SDK.AuthenticationClient.AuthenticationStatusChanged += async (s, e) =>
            {
                // After this, the next GetUserCached or GetBackendSystemsCached call sends a fresh
                // request.
                _BackendSystemsCached = null;
                _UserCached = null;
            };
        }

        private IExternalServices ExternalServicesFacade { get; }

        private IGhDocumentPayloadManager GhDocumentPayloadManager => ExternalServicesFacade.GhDocumentPayloadManager;

        private ITalvoNor SDK => ExternalServicesFacade.TalvoNor;

        /// <summary>
        /// Fetches the signed-in user by id on the first call, with the backend system and models
        /// embedded, and reuses it until the cache is cleared. If the request throws, the
        /// assignment does not happen and the cache stays null, so a later call tries again.
        /// </summary>
        private async Task<UserDto> GetUserCached()
        {
            if (_UserCached == null)
                _UserCached = (await SDK.PlatformClient.UserApi.Get<UserDto>(SDK.AuthenticationClient.GetUserId(), UserGetEmbeddableFields.Backend_System, UserGetEmbeddableFields.Models)).Data;
            return _UserCached;
        }

        /// <summary>
        /// Same lazy pattern for backend systems: one query filtered to DeletedAt being null and
        /// limited to NUM_OF_BACKENDS_TO_QUERY (100) results. Only that first page is requested, so
        /// systems beyond the first 100 do not appear in the upload form.
        /// </summary>
        private async Task<List<BackendSystemDto>> GetBackendSystemsCached()
        {
            if (_BackendSystemsCached == null)
            {
                // initializing a filter to get only not-deleted backend systems
                List<IQueryCollection> filters = new List<IQueryCollection>
                {
                    QueryBuilder.IsNull<BackendSystemQuery>(QueryBuilder.Property<BackendSystemQuery, long?>(Queriable<BackendSystemQuery>.Start, m => m.DeletedAt))
                };

                var response = await SDK.PlatformClient.BackendsystemApi.Query(NUM_OF_BACKENDS_TO_QUERY,
                    filters: filters);

                // Only the result list is kept; the rest of the response is dropped.
                _BackendSystemsCached = response.Data.Result;
            }
            return _BackendSystemsCached;
        }

        private DashboardForm _DashboardForm;
        /// <summary>
        /// Creates and shows a new window whenever the current one is missing, disposed or hidden,
        /// so any access through Dashboard or Status can open a fresh window. A new form starts
        /// with cancelling allowed.
        /// </summary>
        private DashboardForm Dashboard
        {
            get
            {
                if (!HasDashboard)
                {
                    //Start Dashboard Process here...
                    _DashboardForm = new DashboardForm(new DashboardViewModel());
                    _DashboardForm.ViewModel.StatusWidget.AllowCancelling = true;
                    _DashboardForm.Show();
                }
                return _DashboardForm;
            }
        }

        /// <summary>
        /// A closed or hidden form counts as absent. ShouldCancel depends on this, so a cancel flag
        /// is read only from a live window.
        /// </summary>
        private bool HasDashboard { get => _DashboardForm != null && !_DashboardForm.IsDisposed && _DashboardForm.Visible; }

        /// <summary>
        /// Awaits the action and turns any exception into a dashboard error with the given prefix,
        /// such as "Failed to switch backend system: " followed by the exception message. On
        /// failure it returns default(T), which is null for reference types and false for bool, and
        /// each caller in this class checks for that value to stop its flow. When onReupload is
        /// given, the error view also offers a Re-upload button that calls it.
        /// </summary>
        private async Task<T> ExceptionWrapper<T>(Func<Task<T>> action, string message, Action onReupload = null)
        {
            try
            {
                return await action();
            }
            catch (Exception e)
            {
                ShowError($"{message}: {e.Message}", onReupload: onReupload);
                return default;
            }
        }

        /// <summary>
        /// Reads through Dashboard, so touching Status reopens the window if it was closed.
        /// </summary>
        private StatusWidgetViewModel Status => Dashboard.ViewModel.StatusWidget;

        private void AddMessage(string message)
        {
            Status.AddMessage(message);
        }

        /// <summary>
        /// Clears both the upload and the continue widget so only the error is left, then records
        /// the message and logs "Error.". A Re-upload one-time action is added only when a callback
        /// is given. Finally the cancel button is wired to close the window.
        /// </summary>
        private void ShowError(string message, Action onReupload = null)
        {
            Dashboard.ViewModel.UploadWidget = null;
            Dashboard.ViewModel.ContinueWidget = null;
            Status.ErrorMessage = message;
            Status.AddMessage("Error.");
            if (onReupload != null)
            {
                Status.SetOneTimeAction("Re-upload", null, null, onReupload, null, null, true);
                Status.CancelButtonText = "Close";
            }

            Status.OnCancel += () => Dashboard.Close();
        }

        /// <summary>
        /// Puts the status widget into a finished state: the cancel button reads Close, progress
        /// jumps to 100 (the value of NUM_OF_BACKENDS_TO_QUERY), and pressing the button closes the
        /// dashboard.
        /// </summary>
        private void Cancel(bool addMessage = true)
        {
            Status.AllowCancelling = true;
            Status.CancelButtonText = "Close";
            if (addMessage)
                Status.AddMessage("Cancelled.");
            Status.UpdateProgress(NUM_OF_BACKENDS_TO_QUERY);
            // close window on cancel
            Status.OnCancel += () => Dashboard.Close();
        }

        /// <summary>
        /// Sets continue action to open browser
        /// </summary>
        private void GoToBrowser(string url, string buttonText)
        {
            // In this overload the cancel button itself becomes the link: pressing it opens the
            // url and then closes the dashboard, and progress is set to 100.
            Status.AllowCancelling = true;
            Status.CancelButtonText = buttonText;
            Status.UpdateProgress(NUM_OF_BACKENDS_TO_QUERY);

            // open browser on cancel
            Status.OnCancel += () =>
            {
                RhinoUiUtils.OpenUrl(url);
                Dashboard.Close();
            };
        }

        /// <summary>
        /// Sets continue action to open browser
        /// </summary>
        private void GoToBrowser(string url, string buttonText, string cancelButtonText)
        {
            // This overload adds a separate one-time button for the url, while the cancel button
            // only closes the window. The upload and setup flows in this class call this
            // three-argument form.
            Status.SetOneTimeAction(buttonText, null, null, () => {
                RhinoUiUtils.OpenUrl(url);
                Dashboard.Close();
            }, null, null, true);
            Status.CancelButtonText = cancelButtonText;
            Status.UpdateProgress(NUM_OF_BACKENDS_TO_QUERY);

            // close window on cancel
            Status.OnCancel += () => Dashboard.Close();
        }

        /// <summary>
        /// Shows two labelled buttons that run action1 and action2. It is used for the "Keep
        /// waiting" or "Continue upload" choice and for the "No" or "Yes" slug prompt.
        /// </summary>
        private void SetOneTimeAction(string label1, string label2, Action action1, Action action2) {
            Status.SetOneTimeAction(label1, label2, null, action1, action2, null, false);
        }

        /// <summary>
        /// Returns true only when a live dashboard exists and its status widget has been cancelled.
        /// Long steps check this between network calls and then call Cancel.
        /// </summary>
        private bool ShouldCancel()
        {
            return HasDashboard && Status.IsCancelled;
        }

        /// <summary>
        /// Going through Dashboard creates and shows the window first if needed, then raises it.
        /// Focus is requested only at the start of an upload.
        /// </summary>
        private void ShowDashboard(bool focus = false)
        {
            Dashboard.BringToFront();
            if (focus)
                Dashboard.Focus();
        }

        #region Upload

        /// <summary>
        /// Login runs before anything else. The document must have a FilePath because DoUpload
        /// saves to that path and uploads the file from it; for an unsaved document only a message
        /// box appears and the method returns.
        /// </summary>
        public async Task UploadDocument(GH_Document document)
        {
            await SDK.Login(false);
            if (HasDashboard)
                Dashboard.Show();

            // check document path
            if (document?.FilePath == null)
            {
                RhinoUiUtils.DisplayInfoMessage("Please save your Grasshopper document before uploading.", MessageBoxTitle, Grasshopper.Instances.EtoDocumentEditor);
                return;
            }

            // Later steps append their messages to the log of this same window.
            ShowDashboard(focus: true);
            Status.AddMessage("Preparing upload...");

            // get user
            var user = await ExceptionWrapper(GetUserCached, "Failed to retrieve user information from ElviDex platform");
            // A null result means ExceptionWrapper has already shown the error, so the method just
            // stops.
            if (user == null)
                return;

            // get backend systems
            var backendSystems = await ExceptionWrapper(GetBackendSystemsCached, "Failed to retrieve backend system information from ElviDex platform");
            if (backendSystems == null)
                return;

            // The first cancel check comes after both platform lookups have finished.
            if (ShouldCancel())
            {
                Cancel(addMessage: true);
                return;
            }

            // get document settings
            if (!GhDocumentPayloadManager.HasDocumentPayload(document))
            {
                // no payload saved in document -> upload file (new model will be created on upload)
                await ShowUploadWidget(document);
            } else
            {
                // payload exists in document
                var docPayload = GhDocumentPayloadManager.GetDocumentPayload(document, true);
                // Pending ids take priority: they are resolved by continuing, ignoring or waiting
                // before a fresh upload is offered.
                if (docPayload.HasPendingModelIds)
                {
                    await ShowContinueWidget(document, docPayload);
                }
                else
                {
                    // no pending model found -> upload file
                    await ShowUploadWidget(document, docPayload);
                }
            }
        }

        /// <summary>
        /// Returns only the Data part of the response; the embeddable fields choose which related
        /// records come back with the model.
        /// </summary>
        private async Task<ModelDto> GetModel(string id, params ModelGetEmbeddableFields[] embeddableFields)
        {
            return (await SDK.PlatformClient.ModelApi.Get<ModelDto>(id, embeddableFields)).Data;
        }

        /// <summary>
        /// Builds the list of earlier models to offer as predecessors. The first query returns up
        /// to 10 non-deleted models with status Done, owned by the user, whose ids are stored in
        /// the payload. If fewer than 20 are found, a second query for up to 10 Done models of the
        /// user with the same DocumentID adds more. The merged list holds no duplicate Id and is
        /// sorted newest first.
        /// </summary>
        private async Task<List<ModelDto>> GetPreviousModels(GH_Document document, IDocumentPayload payload)
        {
            var user = await GetUserCached();

            List<ModelDto> models = new List<ModelDto>();

            // sorter
            var sorters = new List<ISorter> { Sorter.Create(SorterType.Created_At, SortOrder.Desc) };
            // embedded fields
            var embed = new List<ModelQueryEmbeddableFields> { ModelQueryEmbeddableFields.Tags, ModelQueryEmbeddableFields.Tokens, ModelQueryEmbeddableFields.User };

            // ids of models registered in document
            List<string> localModelIds = payload.PlatformModelIds.Select(id => id.ToString()).ToList();

            // confirmed models registered in document
            IQueryBody<ModelQueryEmbeddableFields, ModelQuery> modelsConfirmedLocalBody;
            // Skipped when the payload lists no ids, so the DocumentID query alone fills the list.
            if (localModelIds.Count > 0)
            {
                List<IFilterQueryCollection<ModelQuery>> filtersConfirmedLocal = new List<IFilterQueryCollection<ModelQuery>>();
                filtersConfirmedLocal.Add(QueryBuilder.EqualTo(
                    QueryBuilder.Property<ModelQuery, string>(QueryBuilder.And(QueryBuilder.EqualTo(QueryBuilder.Property<ModelQuery, ModelStatusEnum>(QueryBuilder.And(QueryBuilder.IsNull(QueryBuilder.Property<ModelQuery, long?>(Queriable<ModelQuery>.Start, x => x.DeletedAt))), x => x.Status), ModelStatusEnum.Done)), x => x.UserId), user.Id
                ));
                filtersConfirmedLocal.Add(QueryBuilder.InArray(
                    QueryBuilder.Property<ModelQuery, string>(Queriable<ModelQuery>.Start, x => x.Id), localModelIds
                ));
                modelsConfirmedLocalBody = SDK.PlatformClient.ModelApi.CreateQueryBody(NUM_OF_MODELS_TO_QUERY,
                    filters: filtersConfirmedLocal,
                    sorters: sorters,
                    embeddable_fields: embed
                );
                var modelsConfirmedLocal = (await SDK.PlatformClient.ModelApi.Query<ModelDto>(modelsConfirmedLocalBody)).Data;
                models.AddRange(modelsConfirmedLocal.Result);
            }

            if (models.Count < 20)
            {
                // list of models ids, which were registered with the document
                List<string> modelIds = models.Select(id => id.ToString()).ToList();

                // filter to get confirmed models of account by user + registered with current document + not in the previous list of confirmed models
                List<IFilterQueryCollection<ModelQuery>> filtersConfirmed = new List<IFilterQueryCollection<ModelQuery>>();
                filtersConfirmed.Add(QueryBuilder.EqualTo(
                    QueryBuilder.Property<ModelQuery, string>(QueryBuilder.And(QueryBuilder.EqualTo(QueryBuilder.Property<ModelQuery, ModelStatusEnum>(QueryBuilder.And(QueryBuilder.IsNull(QueryBuilder.Property<ModelQuery, long?>(Queriable<ModelQuery>.Start, x => x.DeletedAt))), x => x.Status), ModelStatusEnum.Done)), x => x.UserId), user.Id
                ));
                filtersConfirmed.Add(QueryBuilder.EqualTo(
                    QueryBuilder.Property<ModelQuery, string>(Queriable<ModelQuery>.Start, x => x.DocumentId), document.DocumentID.ToString()
                ));
                filtersConfirmed.Add(QueryBuilder.NotInArray(
                    QueryBuilder.Property<ModelQuery, string>(Queriable<ModelQuery>.Start, x => x.Id), modelIds
                ));
                var modelsConfirmedBody = SDK.PlatformClient.ModelApi.CreateQueryBody(NUM_OF_MODELS_TO_QUERY,
                    filters: filtersConfirmed,
                    sorters: sorters,
                    embeddable_fields: embed
                );
                var responseConfirmed = await SDK.PlatformClient.ModelApi.Query<ModelDto>(modelsConfirmedBody);
                // A model returned by both queries is kept once, compared by Id.
                foreach (var model in responseConfirmed.Data.Result)
                {
                    // skip model if it is already in the list
                    if (models.Where(m => m.Id == model.Id).Count() == 0)
                        models.Add(model);
                }
            }

            // sort by created_at
            models = models.OrderByDescending(m => m.CreatedAt).ToList();

            return models;
        }

        /// <summary>
        /// Fetches the predecessor through PrevId; the only caller shown invokes this only after
        /// checking that PrevId is not null.
        /// </summary>
        private async Task<ModelPublicDto> GetPreviousModel(ModelPublicDto model)
        {
            var previousModelInfo = (await SDK.PlatformClient.ModelApi.Get(model.PrevId)).Data;
            return previousModelInfo;
        }

        /// <summary>
        /// Get pending models associated with given document id
        /// </summary>
        /// <param name="document">Document for which to validate consistency</param>
        private async Task<List<ModelDto>> GetPendingModels(GH_Document document, IDocumentPayload payload)
        {
            // Queries up to 10 non-deleted models of the current user whose ids are in the
            // payload's pending list. There is no status filter, so models in any status come back
            // and the caller splits them by status. With no pending ids, no request is sent and
            // the list is empty.
            var user = await GetUserCached();

            List<ModelDto> models = new List<ModelDto>();

            // sorter
            var sorters = new List<ISorter> { Sorter.Create(SorterType.Created_At, SortOrder.Desc) };
            // embedded fields
            var embed = new List<ModelQueryEmbeddableFields> { ModelQueryEmbeddableFields.Tags, ModelQueryEmbeddableFields.Tokens, ModelQueryEmbeddableFields.User };

            List<string> pendingIds = payload.PendingModelIds.Select(id => id.ToString()).ToList();

            if (pendingIds.Count > 0)
            {
                // filter to get pending models of account by user + in list of local pending models
                List<IFilterQueryCollection<ModelQuery>> filters = new List<IFilterQueryCollection<ModelQuery>>();
                filters.Add(QueryBuilder.EqualTo(
                    QueryBuilder.Property<ModelQuery, string>(QueryBuilder.And(QueryBuilder.IsNull(QueryBuilder.Property<ModelQuery, long?>(Queriable<ModelQuery>.Start, x => x.DeletedAt))), x => x.UserId), user.Id
                ));
                filters.Add(QueryBuilder.InArray(
                    QueryBuilder.Property<ModelQuery, string>(Queriable<ModelQuery>.Start, x => x.Id), pendingIds
                ));

                var body = SDK.PlatformClient.ModelApi.CreateQueryBody(NUM_OF_MODELS_TO_QUERY,
                    filters: filters,
                    sorters: sorters,
                    embeddable_fields: embed
                );
                var response = (await SDK.PlatformClient.ModelApi.Query<ModelDto>(body)).Data;
                models.AddRange(response.Result);
            }

            return models;
        }

        private async Task ShowContinueWidget(GH_Document document, IDocumentPayload payload = null)
        {
            // The payload is dereferenced here right away, so callers must pass one despite the
            // null default.
            int pendingIdCount = payload.PendingModelIds.Count();
            Status.AddMessage($"Checking status of {pendingIdCount} pending {(pendingIdCount == 1 ? "model" : "models")}...");

            var pendingModels = await ExceptionWrapper(() => GetPendingModels(document, payload: payload), "Failed to retrieve status of pending models from ElviDex platform");
            if (pendingModels == null)
                return;

            // Any status other than Pending or Confirmed counts as denied for this list, and those
            // ids are dropped from the payload.
            var pendingModelsDenied = pendingModels.Where(m => m.Status != ModelStatusEnum.Pending && m.Status != ModelStatusEnum.Confirmed);
            if (pendingModelsDenied.Any())
            {
                // Example: two such models print "Removing 2 models from list of pending
                // models...", while one prints "Removing 1 model ...".
                Status.AddMessage($"Removing {pendingModelsDenied.Count()} model{(pendingModelsDenied.Count() > 1 ? "s": "" )} from list of pending models...");

                // remove denied models from list of pending models
                foreach (var model in pendingModelsDenied)
                    payload.RemovePendingModelId(Guid.Parse(model.Id));

                // The payload is saved once, after all removals.
                GhDocumentPayloadManager.SaveDocumentPayload(document, payload);
            }

            List<ModelDto> pendingModelsConfirmed = pendingModels.Where(m => m.Status == ModelStatusEnum.Confirmed).ToList();
            List<ModelDto> pendingModelsPending = pendingModels.Where(m => m.Status.Equals(ModelStatusEnum.Pending)).ToList();

            if (pendingModelsConfirmed.Count == 0 && pendingModelsPending.Count == 0)
            {
                // no confirmed pending models -> show upload widget
                await ShowUploadWidget(document, payload);
            }
            else if (pendingModelsConfirmed.Count() == 0)
            {
                // no confirmed pending models, but pending ones
                Status.AddMessage("");
                Status.AddMessage(pendingModelsPending.Count == 1 ? "Your previously uploaded model is still pending confirmation." : $"You have {pendingModelsPending.Count()} previously uploaded models that are still pending confirmation.");

                // "Keep waiting" only closes the window and keeps the pending ids for the next
                // run; "Continue upload" opens the upload widget anyway.
                SetOneTimeAction("Keep waiting", "Continue upload", () => Dashboard.Close(), async () => await ShowUploadWidget(document, payload));
            }
            else
            {
                Status.AddMessage($"Found {pendingModelsConfirmed.Count()} confirmed model{(pendingModelsConfirmed.Count() > 1 ? "s" : "")}.");

                // we have confirmed models in list of pending models
                var continueSetupWidgetVM = new ContinueSetupWidgetViewModel(document, pendingModelsConfirmed?.Select(m => (ModelPublicDto)m)?.ToList());
                // Ignoring removes the selected id from the pending list and saves. The continue
                // widget is rebuilt if ids remain; otherwise it is cleared and the upload widget
                // follows.
                continueSetupWidgetVM.OnIgnore += async () =>
                {
                    ModelPublicDto modelToIgnore = continueSetupWidgetVM.GetSelectedModel();
                    if (modelToIgnore == null)
                    {
                        ShowError("Selected model not found.");
                        return;
                    }

                    // ignore model
                    payload.RemovePendingModelId(Guid.Parse(modelToIgnore.Id));
                    GhDocumentPayloadManager.SaveDocumentPayload(document, payload);

                    if (payload.HasPendingModelIds)
                        await ShowContinueWidget(document, payload);
                    else
                    {
                        Dashboard.ViewModel.ContinueWidget = null;
                        await ShowUploadWidget(document, payload);
                    }
                };
                continueSetupWidgetVM.OnContinue += async () =>
                {
                    ModelDto selectedModel = continueSetupWidgetVM.GetSelectedModel() as ModelDto;
                    if (selectedModel == null)
                    {
                        ShowError("Selected model not found.");
                        return;
                    }

                    // The widget is cleared before the predecessor lookup, so a failed lookup
                    // leaves only the error view.
                    Dashboard.ViewModel.ContinueWidget = null;

                    ModelPublicDto previousModel = null;
                    // get settings for previously uploaded model
                    if (selectedModel.PrevId != null)
                    {
                        // we need prev model to continue
                        previousModel = await ExceptionWrapper(
                            () => GetPreviousModel(selectedModel),
                            "Failed to retrieve details of previous model"
                        );
                        if (previousModel == null)
                            return;
                    }

                    // previousModel stays null when the selected model has no PrevId, which leads
                    // to the browser-setup path.
                    await ContinueSetupOfConfirmedModel(document, selectedModel, previousModel);
                };
                Dashboard.ViewModel.ContinueWidget = continueSetupWidgetVM;
                ShowDashboard();
            }
        }

        /// <summary>
        /// Shows the upload form. Previous models are fetched only when the payload lists platform
        /// model ids; otherwise models stays null and the form receives null as its list.
        /// </summary>
        private async Task ShowUploadWidget(GH_Document document, IDocumentPayload payload = null)
        {
            List<ModelDto> models = null;
            // check if previously uploaded models exist
            if (payload != null && payload.HasPlatformModelIds)
            {
                Status.AddMessage("Retrieving previously uploaded models...");
                models = await ExceptionWrapper(
                    () => GetPreviousModels(document, payload),
                    "Failed to retrieve models from ElviDex platform"
                );
                if (models == null)
                    return;

                if (ShouldCancel())
                {
                    Cancel(addMessage: true);
                    return;
                }
            }

            // get info about logged in user and backend systems
            var user = await GetUserCached();
            // These calls normally hit the caches filled in UploadDocument. They are not wrapped
            // in ExceptionWrapper, so a fetch that throws here reaches the caller.
            List<BackendSystemDto> backendSystemDtos = await GetBackendSystemsCached();

            // The user's default backend is matched by Alias among the non-deleted systems. If
            // none matches, an error is shown and the account's backend systems page opens in the
            // browser instead of the form.
            var defaultUserBackendSystem = backendSystemDtos.FirstOrDefault(b => b.Alias == user.BackendSystem.Alias);
            if (defaultUserBackendSystem == null)
            {
                ShowError("Your default backend system could not be found. Please update your backend system settings on the ElviDex dashboard.");
                // open backend systems page of current account
                RhinoUiUtils.OpenUrl(SDK.UrlService.GetUrl(PlatformPageTypeEnum.BackendSystems));
                return;
            }

            // show dashboard
            var widgetVM = new UploadModelWidgetViewModel(document, backendSystemDtos, defaultUserBackendSystem, models?.Select(m => (ModelPublicDto)m).ToList());
            // The upload button removes the form, then runs DoUpload with the choices held in the
            // view model.
            widgetVM.OnUpload += async (UploadModelWidgetViewModel vm) =>
            {
                Dashboard.ViewModel.UploadWidget = null;
                await DoUpload(vm);
            };
            Dashboard.ViewModel.UploadWidget = widgetVM;
            ShowDashboard();
        }

        /// <summary>
        /// Finishes a confirmed model. Without a predecessor, its id is added to the platform ids
        /// and the user is sent to the model settings page. With a predecessor, the id is recorded
        /// as pending, cancellation is checked, and settings are copied over before publishing.
        /// </summary>
        private async Task ContinueSetupOfConfirmedModel(GH_Document document, ModelPublicDto modelDto, ModelPublicDto prevModelDto)
        {
            var payload = GhDocumentPayloadManager.GetDocumentPayload(document, true);

            if (prevModelDto == null)
            {
                payload.AddPlatformModelId(Guid.Parse(modelDto.Id));
                GhDocumentPayloadManager.SaveDocumentPayload(document, payload);

                GoToBrowser(SDK.UrlService.GetUrl(PlatformPageTypeEnum.SettingsModel, modelDto.Slug), "Finish model setup", "Close");
            }
            else
            {
                // The id stays pending until the slug prompt is answered, so an interrupted run is
                // picked up again by the continue widget.
                payload.AddPendingModelId(Guid.Parse(modelDto.Id));
                GhDocumentPayloadManager.SaveDocumentPayload(document, payload);

                if (ShouldCancel())
                {
                    Cancel(addMessage: true);
                    return;
                }

                await CopySettingsAndPublish(document, modelDto, prevModelDto);
            }
        }

        /// <summary>
        /// Copies settings from the previous model to the new one, with the copy's progress mapped
        /// into the upper part of the bar: p = 60 gives 95 + (int)3.0 = 98.
        /// </summary>
        private async Task CopySettingsAndPublish(GH_Document document, ModelPublicDto modelDto, ModelPublicDto prevModelDto)
        {
            // copy settings and publish
            if (!await ExceptionWrapper(
                () => CopySettings(prevModelDto.Id, modelDto.Id, progress: (p, message) =>
                {
                    Status.AddMessage(message);
                    Status.UpdateProgress(95 + (int)(p * 0.05));
                }), "Failed to copy settings"))
            { 
                return;
            }

            // The prompt shows both slugs so the user can decide whether the new model should take
            // over the previous model's slug.
            Status.AddMessage("");
            Status.AddMessage($"New model slug: {modelDto.Slug}");
            Status.AddMessage($"Previous model slug: {prevModelDto.Slug}");
            Status.AddMessage("Do you want to swap the slugs?");

            // The payload is read again so the No and Yes actions update its current state.
            var payload = GhDocumentPayloadManager.GetDocumentPayload(document, true);
            // Both answers move the new id from the pending to the platform ids. "No" links to the
            // model page under the new model's own slug.
            SetOneTimeAction("No", "Yes", () => {
                Status.AddMessage("Skipped swapping the model slugs.");
                payload.RemovePendingModelId(Guid.Parse(modelDto.Id));
                payload.AddPlatformModelId(Guid.Parse(modelDto.Id));
                GhDocumentPayloadManager.SaveDocumentPayload(document, payload);
                GoToBrowser(SDK.UrlService.GetUrl(PlatformPageTypeEnum.ModelSlug, modelDto.Slug), "View model", "Close");
            }, async () =>
            {
                Status.AddMessage("Swapping slug with previous model...");
                // The payload changes only when the swap response reports Success as true.
                if (await ExceptionWrapper(async () =>
                {
                    // swap slugs
                    var response = await SDK.PlatformClient.ModelApi.SwapSlug(modelDto.Id, prevModelDto.Id, modelDto.Slug);
                    return response.Success;
                }, "Failed to swap the model slugs"))
                {
                    Status.AddMessage("Done.");
                    payload.RemovePendingModelId(Guid.Parse(modelDto.Id));
                    payload.AddPlatformModelId(Guid.Parse(modelDto.Id));
                    GhDocumentPayloadManager.SaveDocumentPayload(document, payload);
                    // The link uses prevModelDto.Slug, the slug the previous model held before the
                    // swap.
                    GoToBrowser(SDK.UrlService.GetUrl(PlatformPageTypeEnum.ModelSlug, prevModelDto.Slug), "View model", "Close");
                }
            });
        }

        /// <summary>
        /// Runs one upload attempt from the form's state. Progress goes to 0 at the start, 5 while
        /// saving, 10 while switching the backend, then follows the SDK's values during upload and
        /// checking, and reaches 95 when finalizing. Each step that can fail shows an error with a
        /// Re-upload button that runs this method again.
        /// </summary>
        private async Task DoUpload(UploadModelWidgetViewModel viewModel)
        {
            Status.UpdateProgress(value: 0);
            // remove actions
            Status.ClearActions();
            // allow user to cancel process
            Status.AllowCancelling = true;

            // The same view model is captured, so a re-upload repeats the chosen title,
            // predecessor, comment and backend.
            Action reuploadAction = () => DoUpload(viewModel);

            var user = await GetUserCached();

            GH_Document document = viewModel.Document;
            // save document
            if (document.IsModified)
            {
                Status.AddMessage("Saving Grasshopper document...");
                Status.UpdateProgress(value: 5);
                // Unsaved changes are written to FilePath first, because the upload reads the file
                // from that path.
                if (!new GH_DocumentIO(document).SaveQuiet(document.FilePath))
                {
                    ShowError("Failed to save the Grasshopper document. Please make sure the file is not open in another program and try again.", reuploadAction);
                    return;
                }
            }

            // switch user's default backend system
            Status.AddMessage("Switching backend system...");
            // 10 here is the value of NUM_OF_MODELS_TO_QUERY, used as a progress value.
            Status.UpdateProgress(value: NUM_OF_MODELS_TO_QUERY);
            // The user's default backend system alias on the platform is set to the chosen backend
            // before the upload starts.
            var patchResponse = await ExceptionWrapper(() => SDK.PlatformClient.UserApi.Patch(user.Id, new UserPatchDto() { BackendSystemAlias = viewModel.SelectedBackend }), "Failed to switch backend system", onReupload: reuploadAction);
            if (patchResponse == null)
                return;

            if (ShouldCancel())
            {
                Cancel(addMessage: true);
                return;
            }

            // upload model
            Status.AddMessage("Uploading model to ElviDex...");
            // For a new model, the title comes from the form and PrevId is null. Otherwise the
            // title and PrevId come from the selected earlier model, which links the upload to it.
            var uploadResult = await ExceptionWrapper(() => SDK.GeometryBackendClient.CreateAndUploadModel(SDK.PlatformClient, new ModelCreateDto()
            {
                Title = viewModel.CreateNewModel ? viewModel.ModelName : viewModel.GetSelectedModel().Title,
                PrevId = viewModel.CreateNewModel ? null : viewModel.SelectedModelId,
                Comment = viewModel.Comment
            }, document.FilePath, false, (int progress, string message) =>
            {
                Status.AddMessage(message);
                Status.UpdateProgress(progress);
            }), "Upload process failed", onReupload: reuploadAction);

            var context = uploadResult;
            if (context == null)
                return;

            var modelDto = context.PlatformModelData;

            // An Unknown status right after upload is treated as an incomplete upload and ends
            // with a re-upload offer.
            if (context.ModelData.Model.Status == GeometryModelStatusEnum.Unknown)
            {
                ShowError("The model upload did not complete. Please try again.", reuploadAction);
                return;
            }

            // Status Uploaded means checking is still running. Each round waits up to 60 seconds,
            // and the message uses waitCounter * waitTime, so the first round reports 60 seconds
            // and the second 120. The loop ends only on a status change, a cancel or a failure.
            int waitTime = 60;
            int waitCounter = 1;
            while (context.ModelData.Model.Status == GeometryModelStatusEnum.Uploaded)
            {
                if (ShouldCancel())
                {
                    Cancel(addMessage: true);
                    return;
                }

                Status.AddMessage($"The checking process is taking longer than usual (waited {waitCounter * waitTime} seconds)...");
                context = await ExceptionWrapper(() => SDK.GeometryBackendClient.WaitForModelChecking(context, publish: false, progress: (p, message) =>
                {
                    Status.AddMessage(message);
                    Status.UpdateProgress(p);
                }, waitTime: waitTime), "Checking process failed", onReupload: reuploadAction);
                if (context == null)
                    return;

                // modelDto is refreshed from each new context so the later branches use the latest
                // platform data.
                modelDto = context.PlatformModelData;
                waitCounter++;
            }

            Status.AddMessage("Finalizing upload...");
            Status.UpdateProgress(value: 95);

            // A pending model is stored in the payload's pending list, so the next UploadDocument
            // starts with the continue widget.
            if (context.ModelData.Model.Status == GeometryModelStatusEnum.Pending)
            {
                Status.AddMessage("");
                Status.AddMessage("Your model contains scripts or encrypted clusters and is awaiting confirmation.");
                var payload = GhDocumentPayloadManager.GetDocumentPayload(document, true);
                payload.AddPendingModelId(Guid.Parse(modelDto.Id));
                GhDocumentPayloadManager.SaveDocumentPayload(document, payload);
                GoToBrowser(SDK.UrlService.GetUrl(PlatformPageTypeEnum.Model, modelDto.Slug), "View pending model", "Close");
            }
            else if (context.ModelData.Model.Status == GeometryModelStatusEnum.Confirmed)
            {
                Status.AddMessage("Your model has been confirmed.");
                // A new model passes null as predecessor and goes to browser setup; otherwise the
                // selected earlier model is passed so its settings are copied.
                await ContinueSetupOfConfirmedModel(document, modelDto, viewModel.CreateNewModel ? null : viewModel.GetSelectedModel());
            }
            else if (context.ModelData.Model.Status == GeometryModelStatusEnum.Denied)
            {
                // The model is fetched with User embedded so the backend's display message can be
                // shown.
                Status.AddMessage("Your model has been denied. Fetching details...");

                // query all details of model (including user, tags, tokens)
                var modelInfo = await ExceptionWrapper(() => GetModel(context.PlatformModelId, ModelGetEmbeddableFields.User), "Failed to fetch model details", onReupload: reuploadAction);
                if (modelInfo == null)
                    return;

                Status.AddMessage("");
                Status.AddMessage(modelInfo.BackendProperties.Message.DisplayMessage);
                var helpUrl = SDK.UrlService.GetUrl(PlatformPageTypeEnum.Model, modelDto.Slug);
                // "Get help" opens the model page and closes the window; "Re-upload" runs DoUpload
                // again with the same view model.
                Status.SetOneTimeAction("Get help", "Re-upload", null, () =>
                {
                    RhinoUiUtils.OpenUrl(helpUrl);
                    Dashboard.Close();
                }, reuploadAction, null, true);
                Status.CancelButtonText = "Close";
                Status.UpdateProgress(value: 100);
                // close window on cancel
                Status.OnCancel += () => Dashboard.Close();
            }
            else
            {
                // Any other status ends with an error that names it, and a re-upload is offered.
                ShowError($"Unhandled model status: {context.ModelData.Model.Status}", onReupload: reuploadAction);
            }
        }

        /// <summary>
        /// Static scope lists shared by all instances: the read list holds only GroupView, and the
        /// write list adds GroupOwner.
        /// </summary>
        static readonly List<ModelTokenScopeEnum> ModelTokenScopesRead = new List<ModelTokenScopeEnum> { ModelTokenScopeEnum.GroupView };
        static readonly List<ModelTokenScopeEnum> ModelTokenScopesWrite = new List<ModelTokenScopeEnum> { ModelTokenScopeEnum.GroupView, ModelTokenScopeEnum.GroupOwner };

        #endregion
    }
}
