/*
 * Lists the saved states of a platform model as a Grasshopper component. PresolveInstance reads
 * the model, category, filter text and limit inputs, and stops with a runtime message at the first
 * one that fails. It then builds a filter sequence with CreateRequestFilters and schedules an
 * asynchronous SavedStateApi query that embeds each state's parameters JSON. The base class later
 * passes the query response to SetOutputData, which maps the returned DTOs to saved states and
 * writes them to the output as a list. The index fields are assigned during parameter registration
 * and are shared by every input reader.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;
using CyroNor.Common;
using CyroNor.Goo;
using CyroNor.Models;
using CyroNor.Parameters;
using CyroNor.Properties;
using CyroNor.Service.Interfaces;
using ElviDex.SDK.PlatformBackend;
using ElviDex.SDK.PlatformBackend.DTO;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace CyroNor.Component.TaskCapable
{
    public class ElviDexListSavedStatesComponent : ElviDexTaskCapableComponentBase<QueryResponseDto<SavedStateDto>>
    {
        /// <summary>
        /// Resolved once in the constructor from the shared container. It is used only to attach a
        /// category value list when the component is placed from the library.
        /// </summary>
        private readonly ISdGhFloatingParametersService floatingParametersService;

        /// <summary>
        /// Upper bound used by TryGetLimitInput: a larger limit is clamped to this value with a
        /// warning rather than rejected.
        /// </summary>
        private readonly int maxLimit = 100;

        /// <summary>
        /// Value-list entries for the Category input. The expressions are wrapped in quotes because
        /// Grasshopper value lists evaluate their expressions. The first entry's expression is also
        /// the Category default at registration.
        /// </summary>
        private readonly List<GH_ValueListItem> filterItems = new List<GH_ValueListItem>
        {
            new GH_ValueListItem("My States", "\"mystates\""),
            new GH_ValueListItem("All States", "\"all\""),
            new GH_ValueListItem("Shared With Me", "\"sharedwithme\"")
        };

        #region Input and output variables

        // Input
        private int idxCategoryInput = -1;
        /// <summary>
        /// These stay -1 until RegisterInputParams assigns them, and every Try*Input reader depends
        /// on those assignments.
        /// </summary>
        private int idxFilterInput = -1;
        private int idxLimitInput = -1;
        private int idxModelInput = -1;

        // Output
        private int idxSavedStatesOutput = -1;

        #endregion

        #region Component constructor and registration

        public ElviDexListSavedStatesComponent()
          : base("List Saved States", "ListSavedStates",
              "List the Saved States associated with a ElviDex model. Local use only!",
                "ElviDex", "Client plugin")
        {
            floatingParametersService = CyroNorContainer.Container.Resolve<ISdGhFloatingParametersService>();
        }

        public override Guid ComponentGuid =>
            new Guid("cb5f3bf0-ad94-458f-b7a1-561d4cb9d316");

        protected override System.Drawing.Bitmap Icon =>
            Resources.list_saved_states;

        public override void AddedToDocument(GH_Document document)
        {
            // Only instances the user places from the component library get a new value list wired
            // to Category. Other instance sources skip this step.
            if (InstanceSource == ComponentInstanceSource.UserAddedFromLibrary)
            {
                floatingParametersService.CreateValueList(this, idxCategoryInput, filterItems.ToArray());
            }
            base.AddedToDocument(document);
        }

        #endregion

        /// <summary>
        /// Inputs are read in a fixed order and the method returns at the first failure, so only
        /// that input's message appears and no task is scheduled.
        /// </summary>
        protected override void PresolveInstance(IGH_DataAccess DA)
        {
            if (!TryGetModelInput(DA, out ElviDexModel model))
                return;

            if (!TryGetCategoryInput(DA, out string categoryInput))
                return;

            if (!TryGetFilterInput(DA, out string filterInput))
                return;

            if (!TryGetLimitInput(DA, out int limitInput))
                return;

            // CreateRequestFilters is an iterator, so its body runs only when this sequence is
            // enumerated, not on this line.
            IEnumerable<IFilterQueryCollection<SavedStateQuery>> filters = CreateRequestFilters(DA, model, filterInput, categoryInput);

            ScheduleTask(async () =>
            {
                try
                {
                    // Requests at most limitInput states that match all filters, with default
                    // sorting, and asks for each state's ParametersJson to be embedded in the
                    // response.
                    return await facade.PlatformClient.SavedStateApi.Query<SavedStateDto>(
                        limitInput,
                        true,
                        null,
                        filters,
                        null, /* default sorting */
                        new List<SavedStateQueryEmbeddableFields>
                        {
                            SavedStateQueryEmbeddableFields.ParametersJson
                        });
                }
                catch (Exception ex)
                {
                    // A failed request becomes an error message on the component, and the task
                    // yields null, which SetOutputData treats as no results.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ex.Message);
                }
                return null;
            });
        }

        /// <summary>
        /// Each returned index is stored in its field. The registration order here fixes the input
        /// order on the component: Model, Filter, Category, Limit.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Model
            idxModelInput = pManager.AddParameter(
                new ElviDexModelParameter(),
                "Model",
                "M",
                "ElviDex model from which saved states are listed.",
                GH_ParamAccess.item);

            // Filter
            idxFilterInput = pManager.AddTextParameter("Filter", "F", "Filter states whose name match this query text.", GH_ParamAccess.item, string.Empty);
            // With an empty default, an unconnected Filter reads as empty text and adds no name
            // condition.
            pManager[idxFilterInput].Optional = true;

            // Category
            idxCategoryInput = pManager.AddTextParameter("Category", "C", "One of “mystates”, “sharedwithme”, “all”.", GH_ParamAccess.item, filterItems.First().Expression);

            // Limit
            idxLimitInput = pManager.AddIntegerParameter("Limit", "L", "Maximum number of results expected from the request. If the request matches more saved states than the given number, they will be ignored.", GH_ParamAccess.item, 10);
            // The default is 10. Values below 1 or above maxLimit are handled in TryGetLimitInput.
            pManager[idxLimitInput].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Saved State
            idxSavedStatesOutput = pManager.AddParameter(
                new ElviDexSavedStateParameter(),
                "Saved State",
                "S",
                "\t\r\nList of ElviDex Saved States matching the input filters.",
                GH_ParamAccess.list);
        }

        protected override void SetOutputData(
            IGH_DataAccess DA,
            QueryResponseDto<SavedStateDto> result)
        {
            // A null response, a null result list or an empty list leaves the output unset, and no
            // message is added.
            if (result?.Data.Result?.FirstOrDefault() == null)
            {
                return; // No states found -> return
            }

            // List and map the result to SavedState
            IEnumerable<ElviDexSavedState> elviDexSavedStates = facade.SdMapper.Map<ElviDexSavedState>(result?.Data.Result);
            IEnumerable<ElviDexSavedStateGoo> savedStateGoo = elviDexSavedStates.Select(x => x.CreateGoo());

            // Set output generic
            DA.SetDataList(idxSavedStatesOutput, elviDexSavedStates);
        }

        /// <summary>
        /// Yields the model-id filter first, then the category filters, then an optional name
        /// filter. The switch compares strings case-sensitively, so any text other than exactly
        /// "all" or "sharedwithme", including "mystates", takes the default branch. Example:
        /// category "mystates" with filter "wall" yields four filters: model id, owner, visibility
        /// and name-like.
        /// </summary>
        private IEnumerable<IFilterQueryCollection<SavedStateQuery>> CreateRequestFilters(IGH_DataAccess DA, ElviDexModel model, string filterInput, string categoryInput)
        {
            var modeIdFilter = QueryBuilder.EqualTo(QueryBuilder.Property(Queriable<SavedStateQuery>.Start, (SavedStateQuery x) => x.ModelId), model.PlatformBackendModelId);
            yield return modeIdFilter;

            switch (categoryInput)
            {
                case "all":
                    {
                        // For "all", the only category condition is a visibility set listing
                        // Private, Organization, Public and Shared. No owner is required.
                        var visibilityFilter = QueryBuilder.InArray(QueryBuilder.Property(Queriable<SavedStateQuery>.Start, (SavedStateQuery x) => x.Visibility), new List<VisibilityFilterEnum>() { VisibilityFilterEnum.Private, VisibilityFilterEnum.Organization, VisibilityFilterEnum.Public, VisibilityFilterEnum.Shared });
                        yield return visibilityFilter;
                        break;
                    }
                case "sharedwithme":
                    {
                        // Restricts results to states whose visibility is Shared, with no owner
                        // condition.
                        var ownerFilter = QueryBuilder.EqualTo(QueryBuilder.Property(Queriable<SavedStateQuery>.Start, (SavedStateQuery x) => x.Visibility), VisibilityFilterEnum.Shared);
                        yield return ownerFilter;
                        break;
                    }
                default:
                    {
                        // Restricts results to states owned by the signed-in user. Because this is
                        // an iterator, the user id is fetched when this branch is enumerated.
                        var ownerFilter = QueryBuilder.EqualTo(QueryBuilder.Property(Queriable<SavedStateQuery>.Start, (SavedStateQuery x) => x.OwnerId), facade.PlatformClient.AuthenticationClient.GetUserId(null));
                        yield return ownerFilter;
                        var visibilityFilter = QueryBuilder.InArray(QueryBuilder.Property(Queriable<SavedStateQuery>.Start, (SavedStateQuery x) => x.Visibility), new List<VisibilityFilterEnum>() { VisibilityFilterEnum.Private, VisibilityFilterEnum.Organization, VisibilityFilterEnum.Public, VisibilityFilterEnum.Shared });
                        yield return visibilityFilter;
                        break;
                    }
            }

            // Null or empty filter text skips the name condition entirely.
            if (!string.IsNullOrEmpty(filterInput))
            {
                var nameFilter = QueryBuilder.Like(QueryBuilder.Property(Queriable<SavedStateQuery>.Start, (SavedStateQuery x) => x.Name), filterInput);
                yield return nameFilter;
            }
        }

        private bool TryGetCategoryInput(IGH_DataAccess DA, out string cagetory)
        {
            cagetory = string.Empty;

            // Fails when no category text can be read, leaving the out value empty and adding an
            // error.
            if (!DA.GetData(idxCategoryInput, ref cagetory))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Invalid category value.");
                return false;
            }
            return true;
        }

        private bool TryGetFilterInput(IGH_DataAccess DA, out string filter)
        {
            filter = string.Empty;

            if (!DA.GetData(idxFilterInput, ref filter))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Invalid filter value.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Example: 0 or -3 gives an error and false. 250 gives a warning, becomes 100 and returns
        /// true. 25 passes through unchanged.
        /// </summary>
        private bool TryGetLimitInput(IGH_DataAccess DA, out int limit)
        {
            limit = 0;

            if (!DA.GetData(idxLimitInput, ref limit))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Invalid limit value.");
                return false;
            }

            if (limit <= 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Please input valid limit which must be greater then 0.");
                return false;
            }

            if (limit > maxLimit)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Maximum limit value is set to {maxLimit}. Trying to fetch {maxLimit} results.");
                limit = maxLimit;
            }

            return true;
        }

        /// <summary>
        /// Rejects both missing data and goo whose IsValid is false. On either failure, model is
        /// left null and an error is added.
        /// </summary>
        private bool TryGetModelInput(IGH_DataAccess DA, out ElviDexModel model)
        {
            model = null;
            ElviDexModelGoo goo = null;
            if (!DA.GetData(idxModelInput, ref goo))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Invalid model value.");
                return false;
            } 
            if (!goo.IsValid)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Invalid model value.");
                return false;
            }
            model = goo.Value;
            return true;
        }
    }
}
