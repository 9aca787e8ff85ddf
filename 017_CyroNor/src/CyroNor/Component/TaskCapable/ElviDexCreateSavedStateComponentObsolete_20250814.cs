/*
 * Creates a saved state for a model from values wired into this component. PresolveInstance reads
 * and checks the model, name, visibility, description and Active inputs. If the result context
 * asks for an input refresh, a scheduled task adds one optional input per canvas parameter, links
 * floating sources to them and re-expires the solution. Otherwise, when Active is true, a task
 * collects a value per mapped parameter, uploads SDTF assets, validates, and creates the state,
 * which SetOutputData emits. The shared resultContext holds the index-to-parameter map, model id,
 * created state and messages, and is saved with the document.
 */
using GH_IO.Serialization;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using Rhino;
using CyroNor.Component.Result;
using CyroNor.Goo;
using CyroNor.Models;
using CyroNor.Parameters;
using CyroNor.Service.Interfaces;
using ElviDex.SDK.GeometryBackend;
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;
using ElviDex.SDK.PlatformBackend.DTO;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace CyroNor.Component.TaskCapable
{
    [Obsolete]
    public class ElviDexCreateSavedStateComponentObsolete_20250814 : ElviDexTaskCapableComponentBase<CreateSavedStateComponentResultContextObsolete_20250814>, IGH_VariableParameterComponent
    {
        /// <summary>
        /// Creates the value list and button attached to the fixed inputs, and the floating input
        /// group for the model parameters.
        /// </summary>
        private readonly ISdGhFloatingParametersService floatingParametersService;
        /// <summary>
        /// Supplies the lists of model parameters to show on the canvas and to leave off it.
        /// </summary>
        private readonly ISdGhGeometryBackendService geometryBackendService;
        /// <summary>
        /// Each input index stays -1 until RegisterInputParams assigns it, so AddedToDocument and
        /// the Try* readers depend on registration having run first.
        /// </summary>
        private int idxActiveInput = -1;
        private int idxCategoryVisibilityInput = -1;
        private int idxDescriptionInput = -1;
        private int idxModelInput = -1;
        private int idxNameInput = -1;
        private int idxSavedStateOutput = -1;
        /// <summary>
        /// Shared by the scheduled tasks, the output step and serialization; the tasks mutate and
        /// return this same instance rather than a new one.
        /// </summary>
        private CreateSavedStateComponentResultContextObsolete_20250814 resultContext = new CreateSavedStateComponentResultContextObsolete_20250814();
        /// <summary>
        /// The value list offered for the Visibility input; the first entry's expression is also
        /// that input's default value.
        /// </summary>
        private List<GH_ValueListItem> visibilityItems = new List<GH_ValueListItem>
        {
            new GH_ValueListItem("Public", "\"public\""),
            new GH_ValueListItem("Organization", "\"organization\""),
            new GH_ValueListItem("Private", "\"private\"")
        };

        public ElviDexCreateSavedStateComponentObsolete_20250814()
            : base("Create Saved State", "CreateSavedState", "Create a Saved State from a specified ElviDex Model. Local use only!", "ElviDex", "Client plugin")
        {
            // Both services are resolved once per instance from the static container, so the
            // container must be set up before any component is constructed.
            geometryBackendService = CyroNorContainer.Container.Resolve<ISdGhGeometryBackendService>();
            floatingParametersService = CyroNorContainer.Container.Resolve<ISdGhFloatingParametersService>();
        }

        public override Guid ComponentGuid => new Guid("c7cef323-af5e-4f2f-808a-4d4d8a713f66");

        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override Bitmap Icon => Properties.Resources.create_saved_state;

        public override void AddedToDocument(GH_Document document)
        {
            // Helpers are created only for instances the user added from the library; for any
            // other instance source the inputs are left as they are.
            if (InstanceSource == Common.ComponentInstanceSource.UserAddedFromLibrary)
            {
                // Attaches a value list of the three visibility options to the Visibility input,
                // using the index set during registration.
                floatingParametersService.CreateValueList(this, idxCategoryVisibilityInput, visibilityItems.ToArray());
                // Attaches a button labelled Create to the Active input, so a click drives a
                // single creation run.
                floatingParametersService.CreateButton(this, idxActiveInput, "Create");
            }
            base.AddedToDocument(document);
        }

        /// <summary>
        /// All four variable-parameter callbacks refuse or do nothing, so the user cannot add or
        /// remove inputs through the UI; inputs change only through the result context during input
        /// setup.
        /// </summary>
        public bool CanInsertParameter(GH_ParameterSide side, int index)
        {
            return false;
        }

        public bool CanRemoveParameter(GH_ParameterSide side, int index)
        {
            return false;
        }

        public IGH_Param CreateParameter(GH_ParameterSide side, int index)
        {
            return null;
        }

        public bool DestroyParameter(GH_ParameterSide side, int index)
        {
            return false;
        }

        public void VariableParameterMaintenance() { }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            // Read mirrors Write: the result context is handled before the base component data on
            // both sides.
            resultContext.Read(reader);
            return base.Read(reader);
        }

        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            resultContext.Write(writer);
            return base.Write(writer);
        }
        /// <summary>
        /// Keeps runtime messages across solves: an active run copies its Blank, Warning and Error
        /// messages into the result context, and an inactive run replays the stored ones, so the
        /// outcome of the last creation stays visible after Active goes back to false.
        /// </summary>
        protected override void AfterSolveInstance(IGH_DataAccess DA)
        {
            // If Active cannot be read, neither branch runs and the stored messages are neither
            // updated nor replayed.
            if (TryGetActiveInput(DA, out var active))
            {
                if (active)
                {
                    List<GH_RuntimeMessageLevel> levels = new List<GH_RuntimeMessageLevel>
                    {
                        GH_RuntimeMessageLevel.Blank,
                        GH_RuntimeMessageLevel.Warning,
                        GH_RuntimeMessageLevel.Error
                    };
                    foreach (var level in levels)
                    {
                        foreach (var message in RuntimeMessages(level))
                        {
                            resultContext.AddRuntimeMessage(level, message);
                        }
                    }

                }
                else
                {
                    // Each stored entry is a level and message pair re-added to the component.
                    resultContext.RuntimeMessages.ForEach(kvp => AddRuntimeMessage(kvp.Key, kvp.Value));
                }
            }
        }

        /// <summary>
        /// The inputs are read in a fixed order and the first failure stops the method, leaving the
        /// error message its reader added; no task is scheduled in that case.
        /// </summary>
        protected override void PresolveInstance(IGH_DataAccess DA)
        {
            if (TryGetModelInput(DA, out var modelInput) == false)
            {
                return;
            }
            if (TryGetVisibilityInput(DA, out var visibilityInput) == false)
            {
                return;
            }
            if (TryGetNameInput(DA, out var nameInput) == false)
            {
                return;
            }
            // Only adds a warning; a visibility wider than the model's is still passed on
            // unchanged.
            CompareVisibility(modelInput, visibilityInput);
            string descriptionInput = null;
            // Description is optional, so a missing value simply leaves it null.
            DA.GetData(idxDescriptionInput, ref descriptionInput);

            if (TryGetActiveInput(DA, out var active) == false)
            {
                return;
            }

            // Input setup has to finish before values can be collected, so this solve is aborted
            // and the scheduled task expires the solution from the UI thread once the inputs
            // exist, causing a fresh solve.
            if (resultContext.RequiresInputRefresh)
            {
                ScheduleTask(async () =>
                {
                    var result = await InitializeSetupInputsAndOutputs(modelInput);
                    RhinoApp.InvokeOnUiThread((Action)(() => ExpireSolution(true)));
                    return result;
                });
                DA.AbortComponentSolution();
                return;
            }

            // The inputs were built for the stored model id; a different model is accepted but
            // only warned about, as its parameters may not match the existing inputs.
            if (string.IsNullOrEmpty(resultContext.ModelId) == false && resultContext.ModelId != modelInput.PlatformBackendModelId)
            {
                StringBuilder messageBuilder = new StringBuilder($"Model with id {resultContext.ModelId} has already been set and inputs/outputs have been instantiated. ");
                messageBuilder.AppendLine($"Using another model id might result in component inputs/outputs being ignored. ");
                messageBuilder.AppendLine("Create a new instance of this component to make sure all model inputs/outputs have matching component inputs/outputs. ");
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, messageBuilder.ToString());
            }

            if (active)
            {
                // The data access object is captured by the task and used inside it to read the
                // dynamic inputs.
                ScheduleTask(async () => await RecomputePassCreateSavedState(DA, modelInput, nameInput, descriptionInput, visibilityInput));
            }
            else
            {
                // When inactive, the current context is returned as is, so the last created state
                // is still passed to SetOutputData.
                ScheduleTask(() => Task.FromResult(this.resultContext));
            }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // These five registrations take indices 0 to 4, which is why dynamically added
            // parameter inputs start at index 5.
            idxModelInput = pManager.AddParameter(new ElviDexModelParameter(), "Model", "M", "ElviDex model for which a saved state will be created.", GH_ParamAccess.item);
            idxNameInput = pManager.AddTextParameter("Name", "N", "Name of the Saved State to create", GH_ParamAccess.item);
            idxCategoryVisibilityInput = pManager.AddTextParameter("Visibility", "V", "Visibility of the Saved State to create. One of “Public”, “Organization”, “Private”.", GH_ParamAccess.item, visibilityItems.First().Expression);
            idxDescriptionInput = pManager.AddTextParameter("Description", "D", "Description of the Saved State to create.", GH_ParamAccess.item);
            pManager[idxDescriptionInput].Optional = true;
            // Defaults to false so a new component never creates a state until Active is switched
            // on.
            idxActiveInput = pManager.AddBooleanParameter("Active", "ON", "If not active, saved state won't be created. If active saved state is created.", GH_ParamAccess.item, false);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            idxSavedStateOutput = pManager.AddParameter(new ElviDexSavedStateParameter(), "Saved State", "S", "\t\r\nThe Saved State that was created.", GH_ParamAccess.item);
        }

        protected override void SetOutputData(IGH_DataAccess DA, CreateSavedStateComponentResultContextObsolete_20250814 resultContext)
        {
            // Nothing is written when no state has been created, leaving the output empty.
            if (resultContext.CreatedSavedState != null)
            {
                // The backend DTO is mapped to the plugin's model type and wrapped as goo for the
                // output parameter.
                var ghSavedState = facade.SdMapper.Map<ElviDexSavedState>(resultContext.CreatedSavedState).CreateGoo();
                DA.SetData(idxSavedStateOutput, ghSavedState);
            }
        }

        /// <summary>
        /// Compares the requested visibility with the model's using the enum order: a requested
        /// value above Private for a private model, or above Organization for an organization
        /// model, gives a warning. Models of any other visibility are never warned about.
        /// </summary>
        private void CompareVisibility(ElviDexModel model, VisibilityEnum visibilityInput)
        {
            if (model.Visibility == VisibilityBackendNames.Private)
            {
                if (visibilityInput > VisibilityEnum.Private)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "The visibility of the saved state will be limited by the visibility of the ElviDex model.");
                }
            }
            else if (model.Visibility == VisibilityBackendNames.Organization)
            {
                if (visibilityInput > VisibilityEnum.Organization)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "The visibility of the saved state will be limited by the visibility of the ElviDex model.");
                }
            }
        }

        /// <summary>
        /// Adds one optional input per canvas parameter of the model, records the model id, and,
        /// unless converting older serialized data, creates a group of floating source parameters
        /// to the left of the component and wires each one into its matching input.
        /// </summary>
        private async Task<CreateSavedStateComponentResultContextObsolete_20250814> InitializeSetupInputsAndOutputs(ElviDexModel model)
        {
            // The parameter list is fetched before the flag is checked again, so if the refresh is
            // no longer required when the request completes, the context is returned without
            // changes.
            var dtos = await geometryBackendService.GetParametersToIncludeOnGhCanvasAsync(model);

            if (resultContext.RequiresInputRefresh == false)
            {
                return resultContext;
            }


            var validParameters = new List<GeometryBackendParameterDto>();

            // Dynamic inputs start after the five fixed inputs at indices 0 to 4; e.g. three
            // accepted parameters become inputs 5, 6 and 7, and skipped parameters use no index.
            var i = 5;
            foreach (var dto in dtos)
            {
                IGH_Param param;
                param = facade.SdGhParamUtilsExt.CreateGhParameter(dto, false);
                // A parameter whose type has no Grasshopper equivalent is reported and skipped, so
                // it is also left out of the floating group.
                if (param == null)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Blank,
                        $"Skipped parameter \"{dto.Name}\" of type \"{dto.Type}\".");
                    continue;
                }

                // Optional so an unconnected parameter input does not stop the solve; in that case
                // RecomputePassCreateSavedState uses the parameter's default.
                param.Optional = true;
                // The context records the mapping from input index to parameter id, which later
                // drives both source wiring and value collection.
                this.resultContext.AddInput(i++, dto.Id, this.Params, param);

                validParameters.Add(dto);
            }

            resultContext.ModelId = model.PlatformBackendModelId;

            // When converting serialized data, the inputs are recreated and the flag is cleared,
            // but no floating group is created.
            if (resultContext.ConvertSerialization)
            {
                resultContext.ConvertSerialization = false;
                return resultContext;
            }

            // Places the group 120 px left of the component and half its height down; e.g. bounds
            // at X 500, Y 200 with height 80 give (380, 240).
            double offsetPx = 0.5 * Attributes.Bounds.Height;
            PointF location = new PointF(Attributes.Bounds.X - 120, Attributes.Bounds.Y + (float)offsetPx);
            var results = await this.floatingParametersService.CreateFloatingParameterInputGroup(model.PlatformBackendModelId,
                "default state", location, validParameters);

            foreach (var mapEntry in this.resultContext.MapInputParamIndexToParameterId)
            {
                var componentInputIndex = mapEntry.Key;
                var parameterId = mapEntry.Value;
                var ghInputParam = this.Params.Input[componentInputIndex];

                // A parameter without a matching floating result keeps an input with no source.
                if (results.ResultData.TryGetValue(parameterId, out var floatingParam))
                {
                    ghInputParam.AddSource(floatingParam);
                }
            }

            results.Messages.ForEach(kvp => AddRuntimeMessage(kvp.Key, kvp.Value));
            // Notifies Grasshopper that the parameter layout changed, then schedules a canvas
            // redraw so the new inputs appear.
            Params.OnParametersChanged();
            Grasshopper.Instances.ActiveCanvas.ScheduleRegen(1);
            AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, $"Inputs have been added to the component.");

            return resultContext;
        }

        /// <summary>
        /// Builds one parameter value per mapped input plus defaults for parameters kept off the
        /// canvas, uploads any SDTF assets, and either saves new defaults or validates and creates
        /// a saved state on the platform; the created state is stored in the shared context.
        /// </summary>
        private async Task<CreateSavedStateComponentResultContextObsolete_20250814> RecomputePassCreateSavedState(IGH_DataAccess DA,
            ElviDexModel model, string name, string description, VisibilityEnum visibility)
        {
            // Clear cached data
            resultContext.ClearCache();

            // Step 1: get the geometry backend context
            IGeometryBackendContext context =
                await this.facade.GeometryBackendContextCache.GetContextAsync(model.PlatformBackendModelId).ConfigureAwait(false);

            // The special names are compared case-insensitively, so "__RESET__" behaves like
            // "__reset__".
            string nameInputLower = name.ToLowerInvariant();
            var resetSdtfDefaultValues = nameInputLower == "__reset__";
            // Both special names mean "store new defaults": "__reset__" also blanks SDTF-typed
            // defaults, while "__default__" keeps them.
            bool isSdTfResetRequest =  resetSdtfDefaultValues ||
                                  (nameInputLower == "__default__");

            // Default value chooser: SDTF-typed parameters get an empty string under "__reset__"
            // and their Defval otherwise; all other types always get Defval.
            Func<GeometryBackendParameterDto, string> getValueFunc =
                (p) => this.facade.GeometryBackendUtil.ParameterTypeRequiresSdtf(p.Type)
                    ? resetSdtfDefaultValues ? "" : p.Defval
                    : p.Defval;

            var parameterDatas = new List<IParameterData>();
            foreach (KeyValuePair<int, string> mapEntry in this.resultContext.MapInputParamIndexToParameterId)
            {
                var componentInputIndex = mapEntry.Key;
                var ghInputParam = Params.Input[componentInputIndex];
                var parameterId = mapEntry.Value;

                // find geometry backend parameter for input index
                if (false == context.ModelData.Parameters.TryGetValue(parameterId, out var parameter))
                {
                    // One id missing from the current model data ends the run before any upload or
                    // creation, returning the context without a new state.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Unable to resolve parameter with id \"{parameterId}\". Reason: model might have been changed, please recreate the component.");
                    return resultContext;
                }

                // check if input value is acquired
                var gh_values =
                    this.facade.SdGhParamUtilsExt.GetInputDataAsStructure(DA, componentInputIndex, ghInputParam);

                // gh_values can be null if no data was found
                if (gh_values != null)
                {
                    // SDTF-typed parameters take the whole data structure of the input; other
                    // types use only its first item.
                    if (this.facade.GeometryBackendUtil.ParameterTypeRequiresSdtf(parameter.Type))
                    {
                        var pd = this.facade.GeometryBackendUtil.CreateParameterData(parameter, gh_values);
                        if (pd == null)
                        {
                            // A value the backend utility cannot convert fails the whole run with
                            // an exception instead of silently dropping the parameter.
                            throw new ArgumentException($"Parameter {parameter.Name} (Id: {parameter.Id}, Type: {parameter.Type}): Could not handle value.");
                        }
                        parameterDatas.Add(pd);
                    }
                    else
                    {
                        // If the input has no items or its first item cannot be cast, no value is
                        // added for this parameter at all, not even a default.
                        IGH_Goo value = gh_values.AllData(true).FirstOrDefault();
                        if (value != null && value.CastTo(out object obj))
                        {
                            // create parameter data
                            var pd = this.facade.GeometryBackendUtil.CreateParameterData(parameter, obj);
                            if (pd == null)
                            {
                                throw new ArgumentException($"Parameter {parameter.Name} (Id: {parameter.Id}, Type: {parameter.Type}): Could not handle value {obj}.");
                            }
                            parameterDatas.Add(pd);
                        }
                    }
                }
                else
                {
                    // An input with no data at all falls back to the chosen default value.
                    String defaultValue = getValueFunc(parameter);
                    var pd = this.facade.GeometryBackendUtil.CreateParameterData(parameter, defaultValue);
                    parameterDatas.Add(pd);
                }
            }

            // set parameters excluded from gh canvas to their respective default value
            foreach (var parameter in geometryBackendService.GetParametersToExcludeFromGhCanvas(context))
            {
                // Parameters kept off the canvas always receive their chosen default.
                var defaultValue = getValueFunc(parameter);
                var pd = this.facade.GeometryBackendUtil.CreateParameterData(parameter, defaultValue);
                parameterDatas.Add(pd);
            }

            // upload SDTF assets to backend
            parameterDatas = (await this.facade.GeometryBackendClient
                    .UploadSdtfAsset(context, parameterDatas)
                    .ConfigureAwait(false))
                .ToList();

            SavedStateDto createdState;

            // should the SDTF parameters and their defaults be reset before creating the saved state?
            if (isSdTfResetRequest)
            {
                // The collected values become the model's new defaults, and the returned state is
                // built locally without a platform create call; the description input is replaced
                // with a fixed text.
                await this.facade.GeometryBackendClient
                    .SaveParameterDefaultValues(context, parameterDatas)
                    .ConfigureAwait(false);

                createdState = new SavedStateDto()
                {
                    Name = name,
                    Description = "New default parameter values of the model",
                    Parameters = parameterDatas.ToDictionary(x => x.Id, v => v.AssetId ?? v.StringValue),
                    ModelId = model.PlatformBackendModelId,
                    Visibility = visibility
                };
            }
            else
            {
                // validate final parameters
                try
                {
                    // Values are validated before creation so invalid ones fail here rather than
                    // at the platform call.
                    await this.facade.GeometryBackendClient
                        .ValidateParameterValues(context, parameterDatas)
                        .ConfigureAwait(false);
                }
                catch (GeometryBackendSdParameterValidationError err)
                {
                    string message = err.ErrorResponse.Message;
                    foreach (var parameter in context.ModelData.Parameters.Values)
                    {
                        // Every parameter id in the error text is rewritten as its name followed
                        // by the id in brackets, to make the message readable on the canvas.
                        message = message.Replace(parameter.Id, $"'{parameter.Name}' ({parameter.Id})");
                    }

                    throw new GeometryBackendClientError(message);
                }

                // Sends the user's name, description and visibility along with the same
                // id-to-value map built for the defaults case.
                var savedState = await this.facade.PlatformClient.SavedStateApi.Create(new SavedStateCreateDto
                {
                    Name = name,
                    Description = description,
                    Parameters = parameterDatas.ToDictionary(x => x.Id, v => v.AssetId ?? v.StringValue),
                    ModelId = model.PlatformBackendModelId,
                    Visibility = visibility
                }).ConfigureAwait(false);
                createdState = savedState.Data;
            }

            resultContext.CreatedSavedState = createdState;
            return resultContext;
        }
        
        private bool TryGetActiveInput(IGH_DataAccess DA, out bool active)
        {
            // Output defaults to false so a failed read never counts as active.
            active = false;

            GH_Boolean activeBool = null;
            if (DA.GetData(idxActiveInput, ref activeBool) == false)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid active value.");
                return false;
            }
            // A successful read is assumed to yield a non-null GH_Boolean, whose value is taken
            // directly.
            active = activeBool.Value;


            return true;
        }

        private bool TryGetModelInput(IGH_DataAccess DA, out ElviDexModel model)
        {
            model = null;
            ElviDexModelGoo _ghModel = null;
            if (DA.GetData(idxModelInput, ref _ghModel) == false)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid model value.");
                return false;
            }
            // Data that was read but is not valid is rejected with the same message as missing
            // data.
            if (_ghModel.IsValid == false)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid model value.");
                return false;
            }
            model = _ghModel.Value;
            return true;
        }

        private bool TryGetNameInput(IGH_DataAccess DA, out string name)
        {
            name = string.Empty;
            if (DA.GetData(idxNameInput, ref name) == false)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid filter value.");
                return false;
            }
            // Names shorter than five characters are rejected; e.g. "abcd" fails while "abcde"
            // passes, and this also applies before the special reset names are checked.
            if (string.IsNullOrEmpty(name) || name.Length < 5)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Please provide a name with at least 5 characters.");
                return false;
            }
            return true;
        }

        private bool TryGetVisibilityInput(IGH_DataAccess DA, out VisibilityEnum visibilityInput)
        {
            // Public is only the placeholder returned with a failure; callers use the value only
            // when true is returned.
            visibilityInput = VisibilityEnum.Public;
            var visibilityStr = string.Empty;
            if (DA.GetData(idxCategoryVisibilityInput, ref visibilityStr) == false)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid visibility value.");
                return false;
            }
            // Matches the text exactly against the backend visibility names; any other text,
            // including a different letter case, is an error.
            switch (visibilityStr)
            {
                case VisibilityBackendNames.Public:
                    visibilityInput = VisibilityEnum.Public;
                    break;
                case VisibilityBackendNames.Organization:
                    visibilityInput = VisibilityEnum.Organization;
                    break;
                case VisibilityBackendNames.Private:
                    visibilityInput = VisibilityEnum.Private;
                    break;
                default:
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Invalid visibility value {visibilityStr}. Must be one of '{VisibilityBackendNames.Public}', '{VisibilityBackendNames.Organization}' or '{VisibilityBackendNames.Private}'");
                    return false;
            }

            return true;
        }


    }
}
