/*
 * Lists the models of the signed-in account from the platform backend as a Grasshopper component.
 * On each solve, PresolveInstance reads and checks the filter, category and limit inputs. Only if
 * all three pass does it schedule an asynchronous task that builds query filters from them and
 * sends a model query sorted by most recently updated. The task's response, or null on failure,
 * goes to SetOutputData, which maps the returned DTOs to model objects for the list output.
 * Problems at each step are reported as runtime messages.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;
using ElviDex.SDK.PlatformBackend;
using ElviDex.SDK.PlatformBackend.DTO;
using CyroNor.Parameters;
using CyroNor.Service.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using ElviDex.SDK.Util;

namespace CyroNor.Component.TaskCapable;

public class ElviDexListModelsComponent : ElviDexTaskCapableComponentBase<QueryResponseDto<ModelDto>>
{
    public override Guid ComponentGuid => new Guid("25CE6267-2003-4FFD-B125-5C942E67D09C");
    protected override System.Drawing.Bitmap Icon => Properties.Resources.list_models;

    private readonly ISdGhFloatingParametersService floatingParametersService;

    /// <summary>
    /// Parameter indexes stay -1 until RegisterInputParams and RegisterOutputParams assign them
    /// from the managers' return values.
    /// </summary>
    private int idxCategoryInput = -1;
    private int idxFilterInput = -1;
    private int idxLimitInput = -1;
    private int idxModelsOutput = -1;

    /// <summary>
    /// Each expression is a quoted string, so the value list emits the bare word (e.g. mymodels)
    /// that TryGetRequestFilters compares against. The display names are only labels.
    /// </summary>
    private readonly List<GH_ValueListItem> filterItems = new List<GH_ValueListItem>
    {
        new GH_ValueListItem("My Models", "\"mymodels\""),
        new GH_ValueListItem("Public", "\"public\""),
        new GH_ValueListItem("Bookmarked", "\"bookmarked\""),
        new GH_ValueListItem("Shared With Me", "\"sharedwithme\""),
        new GH_ValueListItem("Organization", "\"organization\""),
    };

    /// <summary>
    /// Upper bound for the Limit input; larger values are clamped rather than rejected.
    /// </summary>
    private readonly int maxLimit = 100;

    public ElviDexListModelsComponent() : base("List Models", "ListModels",
        "List the ElviDex models associated with your account. Only models that allow backend access will be listed here. Local use only!",
        "ElviDex", "Client plugin")
    {
        floatingParametersService = CyroNorContainer.Container.Resolve<ISdGhFloatingParametersService>();
    }

    public override void AddedToDocument(GH_Document document)
    {
        // Setup custom UI components only if this is an original component
        // and not a copied instance.
        if (InstanceSource == Common.ComponentInstanceSource.UserAddedFromLibrary)
        {
            // Attaches a value list offering filterItems to the Category input. Copied instances
            // skip this, so a paste does not create another list.
            floatingParametersService.CreateValueList(this, idxCategoryInput, filterItems.ToArray());
        }

        base.AddedToDocument(document);
    }

    protected override void PresolveInstance(IGH_DataAccess DA)
    {
        // An invalid input ends the solve here, before any task is scheduled, and its error has
        // already been added.
        if (!TryGetFilterInput(DA, out string filterInput)) return;
        if (!TryGetCategoryInput(DA, out string categoryInput)) return;
        if (!TryGetLimitInput(DA, out int limitInput)) return;

        // Schedule the task to be run asynchronously
        ScheduleTask(async () =>
        {
            // Returning null signals no result, and SetOutputData then exits early on the null
            // response.
            if (!TryGetRequestFilters(DA, filterInput, categoryInput, out var requestFilters))
                return null;

            var queryBody = facade.PlatformClient.ModelApi.CreateQueryBody(
                limitInput,
                true,
                null,
                requestFilters,
                new[] { Sorter.Create(SorterType.Updated_At, SortOrder.Desc) },
                null
            );
            QueryResponseDto<ModelDto> queryResponse;
            try
            {
                // A failed request is reported as an error message and yields null, so the
                // exception does not propagate out of the task.
                queryResponse = await facade.PlatformClient.ModelApi.Query<ModelDto>(queryBody);
            }
            catch (Exception ex)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ex.Message);
                return null;
            }
            return queryResponse;
        });
    }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        idxFilterInput = pManager.AddTextParameter("Filter", "F", "Filter models that match this query text.",
            GH_ParamAccess.item, string.Empty);
        pManager[idxFilterInput].Optional = true;

#pragma warning disable CS0618 // Type or member is obsolete
        // The default is the first item's raw expression with its quotes included. It matches none
        // of the category words and so falls to the current-user branch.
        idxCategoryInput = pManager.AddTextParameter("Category", "C",
            "One of “My Models”, “Shared With Me”, “Bookmarked”, “Organization” or “Public”", GH_ParamAccess.item,
            filterItems.First().Expression);
#pragma warning restore CS0618 // Type or member is obsolete

        // Defaults to 10. TryGetLimitInput later rejects values of 0 or less and clamps those
        // above maxLimit.
        idxLimitInput = pManager.AddIntegerParameter("Limit", "L",
            "Maximum number of results expected from the request. If the request matches more models than the given number, they will be ignored.", GH_ParamAccess.item, 10);
        pManager[idxLimitInput].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        idxModelsOutput = pManager.AddParameter(new ElviDexModelParameter(), "Model", "M",
            "List of ElviDex Models matching the input filters.", GH_ParamAccess.list);
    }

    protected override void SetOutputData(IGH_DataAccess DA, QueryResponseDto<ModelDto> result)
    {
        // Stops, leaving the output unset, when the response, its data or its result list is
        // missing, or when the list is empty or starts with null.
        if (result?.Data?.Result?.FirstOrDefault() is null) return;
        var modelDtos = result.Data.Result;
        var sdModels = facade.SdMapper.Map<Models.ElviDexModel>(modelDtos);

        sdModels.Select(x => x.CreateGoo());
        DA.SetDataList(idxModelsOutput, sdModels);
        facade.GeometryBackendContextCache.Flush();
    }

    private bool TryGetCategoryInput(IGH_DataAccess DA, out string category)
    {
        category = string.Empty;
        if (!DA.GetData(idxCategoryInput, ref category))
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid category value.");
            return false;
        }

        return true;
    }

    private bool TryGetFilterInput(IGH_DataAccess DA, out string filter)
    {
        filter = string.Empty;
        if (!DA.GetData(idxFilterInput, ref filter))
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid filter value.");
            return false;
        }

        return true;
    }

    private bool TryGetLimitInput(IGH_DataAccess DA, out int limit)
    {
        limit = 0;
        if (!DA.GetData(idxLimitInput, ref limit))
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid limit value.");
            return false;
        }

        // For example, 0 or -5 fails with an error, 250 becomes 100 with a warning, and 40 passes
        // through unchanged.
        if (limit <= 0)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Please input valid limit which must be greater then 0.");
            return false;
        }

        // If limit is greater than maxLimit, set it to maxLimit and warn the user.
        if (limit > maxLimit)
        {
            limit = maxLimit;
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                $"Maximum limit value is set to {maxLimit}. Trying to fetch {maxLimit} results.");
        }

        return true;
    }

    private bool TryGetRequestFilters(IGH_DataAccess DA, string filterInput, string categoryInput, out List<IFilterQueryCollection<ModelQuery>> result)
    {
        // Every query starts with a filter for models that are not deleted and have status Done.
        // One category filter and an optional text filter are appended after it.
        var filters = new List<IFilterQueryCollection<ModelQuery>>
        {
            Queriable<ModelQuery>.Start.Property<ModelQuery, long?>(x => x.DeletedAt)
                .IsNull()
                .And()
                .Property<ModelQuery, ModelStatusEnum>(x => x.Status)
                .EqualTo(ModelStatusEnum.Done),
        };

        result = filters;

        // Category matching is exact and case-sensitive. Any other text, including display names
        // such as My Models, falls to the final branch, which restricts results to the current
        // user id.
        if (categoryInput == "bookmarked")
        {
            // Filter models by bookmarked ones
            result.Add(Queriable<ModelQuery>.Start.Property<ModelQuery, bool>(x => x.Bookmarked).EqualTo(true));
        }
        else if (categoryInput == "organization")
        {
            // Filter models by organization
            if (!facade.TalvoNor.LoggedInUser.IsCompleted)
            {
                // The logged-in user is still loading. Instead of blocking on Result, the request
                // is dropped so that a later recompute can retry.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                    "Login has not been completed, please recompute the solution in a few seconds.");
                result = null;
                return false;
            }

            // Result is read only after the completion check above, so it does not block here.
            if (facade.TalvoNor.LoggedInUser.Result.Organization is null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                    "To use 'organization' filter, user must be an organization member.");
                result = null;
                return false;
            }

            // Organization models are restricted both by the user's organization id and by
            // organization visibility.
            result.Add(Queriable<ModelQuery>.Start.Property<ModelQuery, string>(x => x.OrganizationId)
                .EqualTo(facade.TalvoNor.LoggedInUser.Result.Organization.Id));
            result.Add(Queriable<ModelQuery>.Start.Property<ModelQuery, VisibilityFilterEnum>(x => x.Visibility)
                .EqualTo(VisibilityFilterEnum.Organization.GetEnumMemberValue()));
        }
        else if (categoryInput == "public")
        {
            // Filter models by public ones
            result.Add(Queriable<ModelQuery>.Start.Property<ModelQuery, VisibilityFilterEnum>(x => x.Visibility)
                .EqualTo(VisibilityFilterEnum.Public.GetEnumMemberValue()));
        }
        else if (categoryInput == "sharedwithme")
        {
            // Filter models by ones shared with me
            result.Add(Queriable<ModelQuery>.Start.Property<ModelQuery, VisibilityFilterEnum>(x => x.Visibility)
                .EqualTo(VisibilityFilterEnum.Shared));
        }
        else
        {
            // Filter models by mymodels
            result.Add(Queriable<ModelQuery>.Start.Property<ModelQuery, string>(x => x.UserId)
                .EqualTo(facade.PlatformClient.AuthenticationClient.GetUserId(null)));
        }

        // An empty filter adds nothing. Otherwise the text is matched with Like against either the
        // title or the slug.
        if (!string.IsNullOrEmpty(filterInput))
        {
            result.Add(
                Queriable<ModelQuery>.Start.Property<ModelQuery, string>(x => x.Title)
                    .Like(filterInput)
                    .Or()
                    .Property<ModelQuery, string>(x => x.Slug)
                    .Like(filterInput)
            );
        }

        return true;
    }
}
