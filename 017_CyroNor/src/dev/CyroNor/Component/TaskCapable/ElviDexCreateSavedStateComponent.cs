/*
 * Provides a Grasshopper component that creates a saved state for a model on the platform, or
 * stores new default parameter values for it. On the first solve, while ResultContext asks for an
 * input refresh, the component fetches the model's parameters, adds one optional input per
 * parameter, wires them to floating parameters and expires itself. On later solves, when Active is
 * false, it only hands back the saved state cached for each iteration. When Active is true, it
 * snapshots the parameter inputs and runs an async task that builds parameter data, uploads
 * assets, validates it and creates the saved state. ResultContext holds the state these steps
 * share and is written to and read from the document.
 */
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using GH_IO.Serialization;
using Rhino;
using CyroNor.Component.Result;
using CyroNor.Goo;
using CyroNor.Models;
using CyroNor.Parameters;
using CyroNor.Service.Interfaces;
using ElviDex.SDK.GeometryBackend;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using CyroNor.Common;
using CyroNor.Properties;

namespace CyroNor.Component.TaskCapable
{
    /// <summary>
    /// Five inputs are fixed at registration: Model, Name, Visibility, Description and Active.
    /// Further inputs, one per model parameter, are added at runtime through ResultContext, which
    /// records which input index belongs to which parameter id.
    /// </summary>
    public class ElviDexCreateSavedStateComponent :
        ElviDexTaskCapableComponentBase<ElviDexCreateSavedStateComponentTaskResult>, IGH_VariableParameterComponent
    {
        #region Input / Output

        /// <summary>
        /// Indices of the fixed inputs and the output, assigned in RegisterInputParams and
        /// RegisterOutputParams; -1 means not yet registered.
        /// </summary>
        private int idxActiveInput = -1;
        private int idxCategoryVisibilityInput = -1;
        private int idxDescriptionInput = -1;
        private int idxModelInput = -1;
        private int idxNameInput = -1;
        private int idxSavedStateOutput = -1;

        /// <summary>
        /// Entries for the value list attached to Visibility. Each expression is a quoted string,
        /// so the list emits the lowercase text that TryGetVisibilityInput matches exactly.
        /// </summary>
        private readonly List<GH_ValueListItem> visibilityItems = new()
        {
            new GH_ValueListItem("Public", "\"public\""),
            new GH_ValueListItem("Organization", "\"organization\""),
            new GH_ValueListItem("Private", "\"private\"")
        };

        #endregion

        /// <summary>
        /// Both services are resolved from the container in the constructor. They create value
        /// lists, buttons and floating parameter groups beside the component, and decide which
        /// model parameters belong on the canvas.
        /// </summary>
        private readonly ISdGhFloatingParametersService floatingParametersService;
        private readonly ISdGhGeometryBackendService geometryBackendService;

        public ElviDexCreateSavedStateComponent() : base(
            "Create Saved State",
            "CreateSavedState",
            "Create a Saved State from a specified ElviDex Model. Local use only!",
            "ElviDex",
            "Client plugin"
        )
        {
            geometryBackendService = CyroNorContainer.Container.Resolve<ISdGhGeometryBackendService>();
            floatingParametersService = CyroNorContainer.Container.Resolve<ISdGhFloatingParametersService>();
        }

        public override Guid ComponentGuid => new("C4087C2A-B448-4C71-99B9-D31671AAC630");

        protected override Bitmap Icon => Resources.create_saved_state;

        /// <summary>
        /// Shared between solves and scheduled tasks: the map from input index to parameter id, the
        /// model id the inputs were built for, saved states per iteration, recorded runtime
        /// messages and the input-refresh flag.
        /// </summary>
        private CreateSavedStateComponentResultContext ResultContext { get; set; } = new();

        /// <summary>
        /// The visibility value list and the Create button are attached only when the user drops
        /// the component from the library. A component added any other way, such as loaded from a
        /// file, gets no new helper objects.
        /// </summary>
        public override void AddedToDocument(GH_Document document)
        {
            if (InstanceSource == ComponentInstanceSource.UserAddedFromLibrary)
            {
                floatingParametersService.CreateValueList(this, idxCategoryVisibilityInput,
                    visibilityItems.ToArray());

                floatingParametersService.CreateButton(this, idxActiveInput, "Create");
            }

            base.AddedToDocument(document);
        }

        /// <summary>
        /// All the variable-parameter hooks refuse or do nothing, so the user cannot add or remove
        /// inputs on the canvas. Parameter inputs are added only in code, by
        /// InitializeSetupInputsAndOutputs.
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

        public void VariableParameterMaintenance()
        {
        }

        /// <summary>
        /// Restores ResultContext (index map, model id, cached results, messages) together with the
        /// component's own state; Write stores the same data.
        /// </summary>
        public override bool Read(GH_IReader reader)
        {
            ResultContext.Read(reader);

            return base.Read(reader);
        }

        public override bool Write(GH_IWriter writer)
        {
            ResultContext.Write(writer);

            return base.Write(writer);
        }

        /// <summary>
        /// When Active is true, the messages raised in this solve at Blank, Warning and Error level
        /// are recorded in ResultContext. When it is false, the recorded messages are raised again,
        /// so the outcome of the last creation stays visible on passive solves. Remark-level
        /// messages are not recorded. If Active cannot be read, nothing happens here.
        /// </summary>
        protected override void AfterSolveInstance(IGH_DataAccess DA)
        {
            if (TryGetActiveInput(DA, out var active))
            {
                if (active)
                {
                    var levels = new List<GH_RuntimeMessageLevel>
                    {
                        GH_RuntimeMessageLevel.Blank,
                        GH_RuntimeMessageLevel.Warning,
                        GH_RuntimeMessageLevel.Error
                    };

                    foreach (var level in levels)
                    {
                        foreach (var message in RuntimeMessages(level))
                            ResultContext.AddRuntimeMessage(level, message);
                    }
                }
                else
                {
                    ResultContext.RuntimeMessages.ForEach(kvp => AddRuntimeMessage(kvp.Key, kvp.Value));
                }
            }
        }

        /// <summary>
        /// Each failed read returns early after raising its own error, so no task is scheduled for
        /// that iteration. A visibility wider than the model's only raises a warning and does not
        /// stop the solve.
        /// </summary>
        protected override void PresolveInstance(IGH_DataAccess DA)
        {
            // model input
            if (!TryGetModelInput(DA, out var modelInput)) return;
            // visibility input
            if (!TryGetVisibilityInput(DA, out var visibilityInput)) return;
            // name input
            if (!TryGetNameInput(DA, out var nameInput)) return;

            // compare visibility provided on this component against visibility of current model
            CompareVisibility(modelInput, visibilityInput);

            // description input
            string descriptionInput = null;
            // Optional input: when nothing is connected, descriptionInput stays null and is passed
            // on as is.
            DA.GetData(idxDescriptionInput, ref descriptionInput);

            // active input
            if (!TryGetActiveInput(DA, out var activeInput)) return;

            // update inputs if required
            if (ResultContext.RequiresInputRefresh)
            {
                // While the parameter inputs are still missing, the task builds them and then
                // expires the solution on the UI thread, so a new solve runs with the added
                // inputs. This solve is aborted and produces no output. The task returns null,
                // which SetOutputData treats as having no result.
                ScheduleTask(async () =>
                {
                    await InitializeSetupInputsAndOutputs(modelInput);
                    RhinoApp.InvokeOnUiThread(new Action(() => ExpireSolution(true)));
                    return null;
                });
                DA.AbortComponentSolution();
                return;
            }

            // if inputs have already been added components previous using another model
            // might not work with this model any more
            if (!string.IsNullOrEmpty(ResultContext.ModelId) &&
                ResultContext.ModelId != modelInput.PlatformBackendModelId)
            {
                // The existing inputs were built for ResultContext.ModelId. A different model only
                // raises this warning, and the solve continues with the existing index map.
                var sb = new System.Text.StringBuilder($"Model with id {ResultContext.ModelId} has already been set and inputs/outputs have been instantiated. ");
                sb.AppendLine("Using another model id might result in component inputs/outputs being ignored. ");
                sb.AppendLine("Create a new instance of this component to make sure all model inputs/outputs have matching component inputs/outputs. ");

                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, sb.ToString());
            }

            // create recompute pass
            // 1st pass creation: active == false
            // 2nd pass creation: active == true
            if (activeInput)
            {
                // Active pass: each mapped input's data is copied into a structure keyed by input
                // index. The scheduled task then works from this snapshot and not from DA.
                var data = new Dictionary<int, IGH_Structure>();
                // clone data
                foreach (var kvp in ResultContext.MapInputParamIndexToParameterId)
                {
                    var idx = kvp.Key;
                    var ighParam = Params.Input[idx];
                    data[idx] = facade.SdGhParamUtilsExt.GetInputDataAsStructure(DA, idx, ighParam);
                }

                // The closure captures this iteration's model, name, description and visibility.
                ScheduleTask(() => RecomputePassCreateSavedState(data, modelInput, nameInput, descriptionInput, visibilityInput));
            }
            else
            {
                // Passive pass: nothing is sent to the backend. The task returns the saved state
                // cached for this iteration by an earlier active pass, or null if there is none.
                // The iteration number is copied into a local variable before the lambda captures
                // it.
                var iteration = DA.Iteration;

                ScheduleTask(() =>
                    Task.FromResult(new ElviDexCreateSavedStateComponentTaskResult
                    {
                        Active = false, Result = ResultContext.CreatedSavedState.ContainsKey(iteration)
                            ? ResultContext.CreatedSavedState[iteration]
                            : null
                    }));
            }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Tree access lets TryGetModelInput count every item and warn when more than one model
            // arrives; only the first one is used.
            idxModelInput = pManager.AddParameter(new ElviDexModelParameter(), "Model", "M",
                "ElviDex model for which a saved state will be created.",
                GH_ParamAccess.tree);

            idxNameInput = pManager.AddTextParameter("Name", "N",
                "Name of the Saved State to create", GH_ParamAccess.item);

            // Defaults to lowercase "public", which TryGetVisibilityInput maps to
            // VisibilityEnum.Public.
            idxCategoryVisibilityInput = pManager.AddTextParameter(
                "Visibility", "V",
                "Visibility of the Saved State to create. One of “Public”, “Organization”, “Private”.",
                GH_ParamAccess.item, "public");

            idxDescriptionInput = pManager.AddTextParameter(
                "Description", "D",
                "Description of the Saved State to create.",
                GH_ParamAccess.item);
            pManager[idxDescriptionInput].Optional = true;

            // Defaults to false, so a newly placed component creates nothing until Active is set
            // to true.
            idxActiveInput = pManager.AddBooleanParameter("Active", "ON",
                "If not active, saved state won't be created. If active saved state is created.",
                GH_ParamAccess.item, false);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            idxSavedStateOutput = pManager.AddParameter(
                new ElviDexSavedStateParameter(),
                "Saved State", "S",
                "\t\r\nThe Saved State that was created.",
                GH_ParamAccess.item);
        }

        /// <summary>
        /// ClearCache is called on iteration 0, before any result of the run is stored. A null task
        /// result, from the input setup pass or an unresolved parameter, leaves the output empty.
        /// Otherwise the DTO is cached under the current iteration, mapped to ElviDexSavedState,
        /// wrapped in goo and output.
        /// </summary>
        protected override void SetOutputData(IGH_DataAccess DA, ElviDexCreateSavedStateComponentTaskResult result)
        {
            if (DA.Iteration == 0) ResultContext.ClearCache();
            if (result?.Result == null) return;
            ResultContext.CreatedSavedState[DA.Iteration] = result.Result;

            // create goo
            var goo = facade.SdMapper.Map<ElviDexSavedState>(result.Result)
                .CreateGoo();

            // set output
            DA.SetData(idxSavedStateOutput, goo);
        }

        #region --- Helper ---

        /// <summary>
        /// Raises a warning, without changing the input, when the requested visibility is wider
        /// than the model's. The check uses the enum's ordering. A "private" model warns for any
        /// value at or above Organization, and an "organization" model for any value at or above
        /// Public. Any other model visibility string, including a different casing, raises no
        /// warning.
        /// </summary>
        private void CompareVisibility(ElviDexModel model, ElviDex.SDK.PlatformBackend.DTO.VisibilityEnum visibilityInput)
        {
            if (model.Visibility == "private")
            {
                if (visibilityInput >= ElviDex.SDK.PlatformBackend.DTO.VisibilityEnum.Organization)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "The visibility of the saved state will be limited by the visibility of the ElviDex model.");
                }
            }
            else if (model.Visibility == "organization")
            {
                if (visibilityInput >= ElviDex.SDK.PlatformBackend.DTO.VisibilityEnum.Public)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "The visibility of the saved state will be limited by the visibility of the ElviDex model.");
                }
            }
        }

        /// <summary>
        /// Builds one optional input for each model parameter that the service wants on the canvas.
        /// A parameter with no matching Grasshopper type is skipped with a Blank message and gets
        /// no input and no floating parameter.
        /// </summary>
        private async Task InitializeSetupInputsAndOutputs(ElviDexModel model)
        {
            var parameters = await geometryBackendService.GetParametersToIncludeOnGhCanvasAsync(model);

            // Checked again after the await; if a refresh is no longer needed, no inputs are added
            // a second time.
            if (!ResultContext.RequiresInputRefresh) return;

            var paramsToAddValues = new List<ElviDex.SDK.GeometryBackend.DTO.GeometryBackendParameterDto>();

            foreach (var p in parameters)
            {
                // try to create a ghparameter that corresponds
                var ghParam = facade.SdGhParamUtilsExt.CreateGhParameter(p, false);
                if (ghParam == null)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, $"Skipped parameter \"{p.Name}\" of type \"{p.Type}\".");
                    continue;
                }
                ghParam.Optional = true;

                // Registers the input and its parameter id in ResultContext. That map later drives
                // both data collection and value lookup.
                ResultContext.AddInput(p.Id, Params, ghParam);
                paramsToAddValues.Add(p);
            }

            // Stored so that later solves can warn when a different model arrives.
            ResultContext.ModelId = model.PlatformBackendModelId;

            // create floating parameters for the respective inputs
            var anchor = new PointF(Attributes.Bounds.X - 120,
                Attributes.Bounds.Y + (float)(0.5 *
                                              Attributes.Bounds.Height));
            // The group is placed 120 units left of the component's bounds, at half its height.
            // For example, bounds at X 500, Y 200 with height 80 give an anchor of (380, 240). The
            // group covers only parameters that received an input, and its result maps parameter
            // ids to the floating objects.
            var result =
                await floatingParametersService.CreateFloatingParameterInputGroup(
                    model.PlatformBackendModelId,
                    "default state", anchor, paramsToAddValues);

            // connect input parameters to floating parameters
            foreach (var kvp in ResultContext.MapInputParamIndexToParameterId)
            {
                // Wires each new input to the floating parameter made for the same parameter id.
                // Inputs with no match stay unconnected.
                var idx = kvp.Key;
                var paramId = kvp.Value;
                var inputParam = Params.Input[idx];
                if (result.ResultData.TryGetValue(paramId, out var fiop))
                {
                    inputParam.AddSource(fiop);
                }
            }

            result.Messages.ForEach(kvp => AddRuntimeMessage(kvp.Key, kvp.Value));

            // Signals that the parameter layout changed and schedules a canvas redraw, so the new
            // inputs and wires appear.
            Params.OnParametersChanged();
            Instances.ActiveCanvas.ScheduleRegen(1);

            AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, "Inputs have been added to the component.");
        }

        /// <summary>
        /// Runs as a scheduled task on the snapshot taken in PresolveInstance. It collects one
        /// value per mapped input plus defaults for parameters hidden from the canvas, and uploads
        /// asset data. It then either saves model defaults or validates the values and creates the
        /// saved state on the platform. It returns null after an Error message when a mapped
        /// parameter id is no longer in the model; other failures are thrown.
        /// </summary>
        private async Task<ElviDexCreateSavedStateComponentTaskResult> RecomputePassCreateSavedState(
            Dictionary<int, IGH_Structure> data, ElviDexModel model, string name, string description,
            ElviDex.SDK.PlatformBackend.DTO.VisibilityEnum visibility)
        {
            // fetch geometry backend context
            var context = await facade.GeometryBackendContextCache.GetContextAsync(model.PlatformBackendModelId,
                true);

            // check if default values should be reset
            var lowerName = name.ToLowerInvariant();
            // Special names, compared case-insensitively: "__reset__" and "__default__" both save
            // the values as model defaults instead of creating a saved state. "__reset__" also
            // gives parameters whose type requires SDTF an empty default. Both names pass the
            // 5-character minimum in TryGetNameInput.
            var resetSdtfDefaultValues = lowerName == "__reset__";
            var saveDefaultValues = resetSdtfDefaultValues || lowerName == "__default__";
            // A parameter's default is its Defval, except that types requiring SDTF get an empty
            // string under "__reset__".
            var getDefaultValue = new Func<ElviDex.SDK.GeometryBackend.DTO.GeometryBackendParameterDto, string>(p =>
                facade.GeometryBackendUtil.ParameterTypeRequiresSdtf(p.Type)
                    ? resetSdtfDefaultValues ? "" : p.Defval
                    : p.Defval);

            // create inputs
            var parameterData = new List<IParameterData>();
            foreach (var kvp in ResultContext.MapInputParamIndexToParameterId)
            {
                var idx = kvp.Key;
                _ = Params.Input[idx];
                var paramId = kvp.Value;
                // The index map can outlive a change to the model. An id missing from the freshly
                // fetched model data stops the whole pass, and no saved state is created.
                if (!context.ModelData.Parameters.TryGetValue(paramId, out var dto))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                        $"Unable to resolve parameter with id \"{paramId}\". Reason: model might have been changed, please recreate the component.");
                    return null;
                }

                // fetch corresponding value from given data structure
                var structure = data[idx];
                // A null structure means this input had no data, so the parameter's default from
                // getDefaultValue is sent.
                if (structure != null)
                {
                    // SDTF types pass the whole structure to CreateParameterData; a null result
                    // throws instead of dropping the value.
                    if (facade.GeometryBackendUtil.ParameterTypeRequiresSdtf(dto.Type))
                    {
                        var pData2 = facade.GeometryBackendUtil.CreateParameterData(dto, structure);
                        if (pData2 == null) throw new ArgumentException($"Parameter {dto.Name} (Id: {dto.Id}, Type: {dto.Type}): Could not handle value.");
                        parameterData.Add(pData2);
                    }
                    else
                    {
                        object theValue = null;
                        // color/colour list -> string comma separated
                        if (dto.Type == ElviDex.SDK.GeometryBackend.DTO.ParameterTypeEnum.String && dto.Visualization == ElviDex.SDK.GeometryBackend.DTO.ParameterVisualisationEnum.Color)
                        {
                            // Color strings: every item that casts to string is kept, in tree
                            // order, and joined with commas; items that fail the cast are dropped.
                            // For example, items A, B and a non-string give "A,B". An empty tree
                            // gives "", which is still sent.
                            var colors = 
                                structure.AllData(true).Select(goo =>
                                    {
                                        if (goo.CastTo<string>(out var result))
                                        {
                                            return result;
                                        }
                                        return null;
                                    })
                                    .Where(s => s != null)
                                    .ToList();

                            theValue = string.Join(",", colors);
                        }
                        else
                        {
                            // Any other type sends only the first item of the flattened tree; any
                            // further items are ignored.
                            var firstItem =
                                structure.AllData(true)
                                    .FirstOrDefault();
                            if (firstItem != null && firstItem.CastTo<object>(out var value))
                                theValue = value;
                        }

                        // If no value could be extracted, the parameter is left out of
                        // parameterData entirely and does not fall back to its default.
                        if (theValue != null)
                        {
                            var pData2 = facade.GeometryBackendUtil.CreateParameterData(dto, theValue);
                            if (pData2 == null) throw new ArgumentException($"Parameter {dto.Name} (Id: {dto.Id}, Type: {dto.Type}): Could not handle value {theValue}.");
                            parameterData.Add(pData2);
                        }
                    }
                }
                else
                {
                    // set to default value
                    var pData = facade.GeometryBackendUtil.CreateParameterData(dto,
                        getDefaultValue(dto));

                    parameterData.Add(pData);
                }
            }

            // create inputs for parameters that shouldn't be shown on the gh canvas, using default values
            foreach (var dto in geometryBackendService.GetParametersToExcludeFromGhCanvas(context))
            {
                // Parameters kept off the canvas always get their defaults, so the submitted set
                // includes them as well.
                var pData = facade.GeometryBackendUtil.CreateParameterData(dto, getDefaultValue(dto));
                parameterData.Add(pData);
            }

            // upload any sdtf asset
            parameterData = (await facade.GeometryBackendClient.UploadSdtfAsset(context, parameterData)).ToList();

            // Default-saving path: it skips validation and creates no platform saved state. The
            // returned DTO is built locally with a fixed description, and the description input is
            // not used. Each value maps the id to AssetId when present, or else to StringValue.
            // ToDictionary throws if two entries share an id.
            if (saveDefaultValues)
            {
                // save saved state default values
                await facade.GeometryBackendClient.SaveParameterDefaultValues(context, parameterData);

                var result = new ElviDex.SDK.PlatformBackend.DTO.SavedStateDto
                {
                    Name = name,
                    Description = "New default parameter values of the model",
                    Parameters = parameterData.ToDictionary(x => x.Id, v => v.AssetId ?? v.StringValue),
                    ModelId = model.PlatformBackendModelId,
                    Visibility = visibility,
                };
                return new ElviDexCreateSavedStateComponentTaskResult { Active = true, Result = result };
            }

            // validate values on sdts server first
            try
            {
                // A validation error message is rewritten so that every parameter id X in it reads
                // as 'Name' (X), then thrown again as a GeometryBackendClientError.
                await facade.GeometryBackendClient.ValidateParameterValues(context, parameterData);
            }
            catch (ElviDex.SDK.GeometryBackend.GeometryBackendSdParameterValidationError ex)
            {
                // replace id, name pair

                var msg = ex.ErrorResponse.Message;
                foreach (var dto in context.ModelData.Parameters.Values)
                {
                    msg = msg.Replace(dto.Id, "'" + dto.Name + "' (" + dto.Id + ")");
                }

                // create new exception
                throw new ElviDex.SDK.GeometryBackend.GeometryBackendClientError(msg);
            }

            // save 
            var response = await facade.PlatformClient.SavedStateApi
                                   .Create(new ElviDex.SDK.PlatformBackend.DTO.SavedStateCreateDto
                                   {
                                       Name = name,
                                       Description = description,
                                       Parameters = parameterData.ToDictionary(x => x.Id, v => v.AssetId ?? v.StringValue),
                                       ModelId = model.PlatformBackendModelId,
                                       Visibility = visibility,
                                   });

            // SetOutputData caches the created saved state under this iteration and outputs it.
            return new ElviDexCreateSavedStateComponentTaskResult { Active = true, Result = response.Data };
        }

        #region --- Input Retrieval ---

        /// <summary>
        /// Raises an Error and returns false, with active left false, when no value can be read.
        /// </summary>
        private bool TryGetActiveInput(IGH_DataAccess DA, out bool active)
        {
            active = false;
            GH_Boolean activeGoo = null;
            if (!DA.GetData(idxActiveInput, ref activeGoo))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid active value.");
                return false;
            }

            active = activeGoo.Value;
            return true;
        }

        /// <summary>
        /// Assigns <paramref name="model"/> to the model provided on the <see cref="idxModelInput"/> input.
        /// </summary>
        /// <param name="DA"></param>
        /// <param name="model"></param>
        /// <returns>Returns true if access was successful, false otherwise.</returns>
        private bool TryGetModelInput(IGH_DataAccess DA, out ElviDexModel model)
        {
            model = null;
            if (!DA.GetDataTree(idxModelInput, out GH_Structure<ElviDexModelGoo> modelTree))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid model value.");
                return false;
            }

            if (modelTree.DataCount > 1)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                    "Input M (Model) does not support multiple input items, the first value will be used.");
            }

            // Uses the first item of the flattened tree; a null or invalid goo raises an Error.
            var modelGoo = modelTree.get_FirstItem(true);
            if (modelGoo == null || !modelGoo.IsValid)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid model value.");
                return false;
            }

            model = modelGoo.Value;
            return true;
        }

        /// <summary>
        /// A null or empty name, or one shorter than 5 characters, raises an Error and no saved
        /// state is scheduled. For example, "abcd" fails and "abcde" passes.
        /// </summary>
        private bool TryGetNameInput(IGH_DataAccess DA, out string name)
        {
            name = string.Empty;
            if (!DA.GetData(idxNameInput, ref name))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid filter value.");
                return false;
            }

            if (string.IsNullOrEmpty(name) || name.Length < 5)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                    "Please provide a name with at least 5 characters.");
                return false;
            }

            return true;
        }

        private bool TryGetVisibilityInput(IGH_DataAccess DA, out ElviDex.SDK.PlatformBackend.DTO.VisibilityEnum visibilityInput)
        {
            visibilityInput = ElviDex.SDK.PlatformBackend.DTO.VisibilityEnum.Public;

            var visibilityStr = string.Empty;
            if (!DA.GetData(idxCategoryVisibilityInput, ref visibilityStr))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid visibility value.");
                return false;
            }

            // Exact, case-sensitive match against "public", "organization" and "private". "Public"
            // or any other text raises an Error and returns false, with visibilityInput left at
            // Public.
            switch (visibilityStr)
            {
                case "public":
                    visibilityInput = ElviDex.SDK.PlatformBackend.DTO.VisibilityEnum.Public;
                    break;
                case "organization":
                    visibilityInput = ElviDex.SDK.PlatformBackend.DTO.VisibilityEnum.Organization;
                    break;
                case "private":
                    visibilityInput = ElviDex.SDK.PlatformBackend.DTO.VisibilityEnum.Private;
                    break;
                default:
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                        "Invalid visibility value " + visibilityStr + ". Must be one of 'public', 'organization' or 'private'");
                    return false;
            }

            return true;
        }

        #endregion

        #endregion
    }
}
