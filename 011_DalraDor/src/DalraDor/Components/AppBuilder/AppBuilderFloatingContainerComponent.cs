/*
 * Assembles a floating App Builder container from an optional input container, a location, props,
 * tabs and widgets, then outputs the container with its location, props, tabs and widgets.
 * SolveInstance builds a new container from the input one and sets its type from the location
 * input: a 3D point gives Anchor3d and a screen point gives Anchor2d. New props override the
 * inherited ones, and the result goes into type-specific props that carry the location. With no
 * location data, the type is parsed back from the container's name and the inherited location is
 * kept. Tabs and widgets are cloned with invalid items skipped, and the container is validated
 * before any output is set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ElviDex.SDK.Util;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;
using DalraDor.Properties;

namespace DalraDor.Components.AppBuilder
{
    public class AppBuilderFloatingContainerComponent : AppBuilderBasePassThroughComponent
    {
        /// <summary>
        /// Template index 1 is the location input. If HasInputErrors reports a problem with it,
        /// SolveInstance returns before building anything, so no output is set.
        /// </summary>
        private static readonly int[] _validationIndices = new[] { 1 };

        public AppBuilderFloatingContainerComponent() : base("Floating Container", "FContainer", "Create a floating container anchored to a 2D or 3D point for an App Builder application, including a list of tabs and/or widgets.")
        {
        }

        public override Guid ComponentGuid => new Guid("E7A3B1D2-4F56-4C8E-9A1B-3D7E8F2C6A90");
        public override GH_Exposure Exposure => GH_Exposure.primary;

        /// <summary>
        /// Five template slots, numbered 0 to 4, which match the cases handled in
        /// CreateTemplateParameter.
        /// </summary>
        public override int TotalParamCount => 5;

        /// <summary>
        /// Returns the template for one slot: 0 input container, 1 location, 2 props, 3 tab list, 4
        /// widget list. Any other index gives null.
        /// </summary>
        public override IGH_Param CreateTemplateParameter(int index)
        {
            switch (index)
            {
                case 0:
                    return new AppBuilderContainerParam();
                case 1:
                    // Strings are refused, so the location only takes 3D points or screen points.
                    // These are the two goo types that SolveInstance turns into Anchor3d and
                    // Anchor2d containers.
                    return new AppBuilderContainerLocationParam
                    {
                        AllowSetString = false,
                        AllowSet3DPoint = true,
                        AllowSetScreenPoint = true
                    };
                case 2:
                    return new AppBuilderContainerPropsParam();
                case 3:
                    {
                        // The plural name is built by appending "s" to a throwaway instance's
                        // default Name, so it follows whatever that default is.
                        var param = new AppBuilderTabParam
                        {
                            Name = $"{new AppBuilderTabParam().Name}s",
                            Description = $"A list of {new AppBuilderTabParam().Name}s to structure the container.\n\nRight-click this parameter to access the ElviDex Helpers with predefined options.",
                            Access = GH_ParamAccess.list
                        };
                        return param;
                    }
                case 4:
                    {
                        // Only this list input is Optional. Its description says widgets given
                        // next to tabs are included in all tabs.
                        var param = new AppBuilderWidgetGenericParam
                        {
                            Name = $"{new AppBuilderWidgetGenericParam().Name}s",
                            Description = $"A list of {new AppBuilderWidgetGenericParam().Name}s to include directly in the container. If tabs are defined, those {new AppBuilderWidgetGenericParam().Name}s will be included in all tabs.\n\nRight-click this parameter to access the ElviDex Helpers with predefined options.",
                            Access = GH_ParamAccess.list,
                            Optional = true
                        };
                        return param;
                    }
                default:
                    return null;
            }
        }

        /// <summary>
        /// Template slot 0, the input container, is not in this list, so it starts hidden while
        /// slots 1 to 4 are shown.
        /// </summary>
        protected override int[] DefaultVisibleInputParams => new[] { 1, 2, 3, 4 };

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Only the location slot is checked here. Problems with the other inputs are handled
            // later, by skipping items or falling back to inherited values.
            if (HasInputErrors(_validationIndices))
                return;

            // Get the input container if connected.
            var containerGoo = new AppBuilderContainerGoo();

            // initialize new container goo as the input container
            if (TryGetInput(DA, 0, out AppBuilderContainerGoo goo) && goo?.Value != null)
            {
                // Builds a new AppBuilderContainer from the input one rather than writing into the
                // input goo's Value. Later steps still read goo.Value.Props to fall back on the
                // inherited location.
                containerGoo.Value = new AppBuilderContainer(goo.Value);
            }
            else
            {
                // Without a usable input container, the build starts from an empty container. Its
                // Name stays unset unless the location input supplies a type.
                containerGoo.Value = new AppBuilderContainer();
            }

            // set or override location of the container
            int locationInputIndex = GetInputIndex(1);
            IGH_Goo locationGoo = null;
            // Becomes true only when the location input exists on the component and yields data.
            // It decides whether the location input or the inherited container drives the props
            // later.
            var hasConnector = false;
            if (locationInputIndex >= 0)
            {
                // get location goo
                if (DA.GetData(locationInputIndex, ref locationGoo))
                {
                    hasConnector = true;

                    // override the type of the container to match the location goo
                    if (locationGoo is GH_Point)
                    {
                        // The type is stored as the enum member's string value in Name.
                        // TryParseLocationEnum later reads it back into containerType, so Name and
                        // containerType always agree.
                        containerGoo.Value.Name = AppBuilderContainerTypeEnum.Anchor3d.GetEnumMemberValue();
                    }
                    else if (locationGoo is AppBuilderScreenPointGoo)
                    {
                        containerGoo.Value.Name = AppBuilderContainerTypeEnum.Anchor2d.GetEnumMemberValue();
                    }
                    else
                    {
                        // Invalid goo type, cannot proceed
                        return;
                    }
                }
            }

            // Starts from the copied container's props, which may be null, for example when there
            // is no input container.
            var propsGoo = containerGoo.Value.Props;

            // set or override container props
            if (this.TryGetInput(DA, 2, out AppBuilderContainerPropsGoo propsInput) && propsInput?.Value != null)
            {
                if (propsGoo != null)
                {
                    // Clones before OverrideFrom so the merge works on a separate object from
                    // containerGoo.Value.Props. Without a props input, propsGoo stays that same
                    // object, which the reference check further down relies on.
                    propsGoo = propsGoo.Clone();
                    propsGoo.OverrideFrom(propsInput.Value);
                }
                else
                {
                    propsGoo = propsInput.Value.Clone();
                }
            }

            // update/parse the location from goo to a string
            AppBuilderContainerLocationParam.TryParseLocationEnum(containerGoo.Value.Name, out var containerType, out _);

            // set container props extracted from the location goo if location from the component input
            if (hasConnector)
            {
                // Fresh Anchor3d props take their other settings from propsGoo. An invalid point
                // falls back to the input container's location if that is valid; otherwise the
                // location stays at its default and the Anchor3d check near the end reports an
                // error.
                if (locationGoo is GH_Point pointGoo)
                {
                    var anchor3dProps = new AppBuilderAnchor3dContainerProps();
                    anchor3dProps.OverrideFrom(propsGoo);

                    if (pointGoo.Value.IsValid)
                    {
                        anchor3dProps.Location = pointGoo.Value;
                    }
                    else
                    {
                        // make use of existing location (from the input container)
                        if (goo?.Value?.Props is AppBuilderAnchor3dContainerProps existing)
                        {
                            if (existing.Location.IsValid)
                            {
                                anchor3dProps.Location = existing.Location;
                            }
                        }
                    }
                    containerGoo.Value.Props = anchor3dProps;
                }
                else if (locationGoo is AppBuilderScreenPointGoo screenPointGoo)
                {
                    // Fresh Anchor2d props take their other settings from propsGoo. The new screen
                    // point is used as is, unless the input container already had a 2D location.
                    var anchor2dProps = new AppBuilderAnchor2dContainerProps();
                    anchor2dProps.OverrideFrom(propsGoo);

                    if (goo?.Value?.Props is AppBuilderAnchor2dContainerProps existing)
                    {
                        // Merge the screen positions
                        if (existing.Location != null)
                        {
                            // When both an inherited and a new screen point exist, the
                            // two-argument AppBuilderScreenPoint constructor combines them into
                            // the final location.
                            anchor2dProps.Location = new AppBuilderScreenPoint(existing.Location, screenPointGoo.Value);
                        }
                        else
                        {
                            anchor2dProps.Location = screenPointGoo.Value;
                        }
                    }
                    else
                    {
                        anchor2dProps.Location = screenPointGoo.Value;
                    }
                    containerGoo.Value.Props = anchor2dProps;
                }
            }
            else
            {
                // if the location input was not connected, override the props based on the container name/type
                if (containerType == AppBuilderContainerTypeEnum.Anchor3d && goo?.Value?.Props is AppBuilderAnchor3dContainerProps existing3d)
                {
                    // With no location input, the type comes from the copied container's Name. Its
                    // existing anchor location is carried into fresh props merged with propsGoo. A
                    // 3D or 2D type whose props are not the matching anchor class falls through to
                    // the plain branch below.
                    var anchor3dProps = new AppBuilderAnchor3dContainerProps();
                    anchor3dProps.OverrideFrom(propsGoo);
                    anchor3dProps.Location = existing3d.Location;
                    containerGoo.Value.Props = anchor3dProps;
                }
                else if (containerType == AppBuilderContainerTypeEnum.Anchor2d && goo?.Value?.Props is AppBuilderAnchor2dContainerProps existing2d)
                {
                    var anchor2dProps = new AppBuilderAnchor2dContainerProps();
                    anchor2dProps.OverrideFrom(propsGoo);
                    anchor2dProps.Location = existing2d.Location;
                    containerGoo.Value.Props = anchor2dProps;
                }
                else if (propsGoo != null && containerGoo.Value.Props != propsGoo)
                {
                    // Only replaces the props when the props input changed propsGoo. Otherwise
                    // propsGoo is the same reference already on the container, so nothing changes.
                    containerGoo.Value.Props = propsGoo;
                }
            }

            // generate unique id for container if not set
            if (string.IsNullOrEmpty(containerGoo.Value.Props?.Id))
            {
                // Creates plain container props when none exist yet, for example with no input
                // container, no location data and no props input.
                if (containerGoo.Value.Props == null)
                    containerGoo.Value.Props = new AppBuilderContainerProps();

                // The Id combines the component's InstanceGuid with the solution iteration.
                // Iteration 2 gives "<guid>_2", so each iteration of this component gets its own
                // Id.
                containerGoo.Value.Props.Id = $"{InstanceGuid}_{DA.Iteration}";
            }

            // override the tabs
            if (this.TryGetInputList(DA, 3, out List<AppBuilderTabGoo> tabGooList))
            {
                // A tab list from the input replaces the container's tabs completely. Each valid
                // tab is cloned, and null or invalid tabs are dropped with a single warning for
                // the whole list.
                var tabList = new List<AppBuilderTab>(tabGooList.Count);
                var warn = false;
                foreach (var tabGoo in tabGooList)
                {
                    if (tabGoo != null && tabGoo.IsValid)
                        tabList.Add(tabGoo.Value.Clone());
                    else
                        warn = true;
                }
                if (warn)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Some tabs are invalid and will be skipped.");
                containerGoo.Value.Tabs = tabList;
            }

            // override the additionalItems
            if (this.TryGetInputList(DA, 4, out List<AppBuilderWidgetGenericGoo> additionalItemsGooList))
            {
                // Widgets follow the same rules as tabs: they replace the container's list, are
                // cloned, and invalid entries raise one warning.
                var additionalItemsList = new List<AppBuilderWidgetGeneric>(additionalItemsGooList.Count);
                var warn = false;
                foreach (var additionalItemGoo in additionalItemsGooList)
                {
                    if (additionalItemGoo != null && additionalItemGoo.IsValid)
                        additionalItemsList.Add(additionalItemGoo.Value.Clone());
                    else
                        warn = true;
                }
                if (warn)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Some widgets are invalid and will be skipped.");
                containerGoo.Value.Widgets = additionalItemsList;
            }

            // check if there are tabs or additionalItems
            var hasWidgets = containerGoo.Value.Tabs?.Count > 0 || containerGoo.Value.Widgets?.Count > 0;
            // A 2D anchor needs Anchor2d props with a location whose X and Y are both non-null.
            // Otherwise the solve ends with an error and no outputs.
            if (containerType == AppBuilderContainerTypeEnum.Anchor2d)
            {
                // validate AppBuilderAnchor2dContainerProps require a valid location with x and y coordinates
                if (containerGoo.Value.Props is not AppBuilderAnchor2dContainerProps anchor2dProps ||
                    anchor2dProps.Location == null ||
                    anchor2dProps.Location.X == null ||
                    anchor2dProps.Location.Y == null)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Provide a location. A valid screen point must be provided for 2D anchors.");
                    return;
                }
            }
            else if (containerType == AppBuilderContainerTypeEnum.Anchor3d)
            {
                // validate AppBuilderAnchor3dContainerProps require a valid location
                if (containerGoo.Value.Props is not AppBuilderAnchor3dContainerProps anchor3dProps ||
                    !anchor3dProps.Location.IsValid)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Provide a location. A valid 3D point must be provided for 3D anchors.");
                    return;
                }
            }
            else if (String.IsNullOrEmpty(containerGoo.Value.Name))
            {
                // if no location was specified, throw error if widgets are provided, warning otherwise
                AddRuntimeMessage(hasWidgets ? GH_RuntimeMessageLevel.Error : GH_RuntimeMessageLevel.Warning, "Provide a location. A 3D Point or Screen Point must be provided.");
                return;
            }

            // An empty container still gets output; it only raises a warning.
            if (!hasWidgets)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "The container is empty, no tabs or widgets defined.");
            }

            // set output
            SetOutput(DA, 0, containerGoo);

            // update location output
            var locationOutputIndex = GetOutputIndex(1);
            // The location output is written only when that output exists. It reports the final
            // location, which may have come from the input container rather than the location
            // input.
            if (locationOutputIndex >= 0)
            {
                if (containerType == AppBuilderContainerTypeEnum.Anchor3d)
                {
                    if (containerGoo.Value.Props is AppBuilderAnchor3dContainerProps existing)
                    {
                        DA.SetData(locationOutputIndex, new GH_Point(existing.Location));
                    }
                }
                else if (containerType == AppBuilderContainerTypeEnum.Anchor2d)
                {
                    if (containerGoo.Value.Props is AppBuilderAnchor2dContainerProps existing)
                    {
                        var location = new AppBuilderScreenPointGoo();
                        location.Value = existing.Location;
                        DA.SetData(locationOutputIndex, location);
                    }
                }
            }

            // update props output
            if (containerGoo.Value.Props != null)
            {
                // The props output holds the same props object that the container carries, not a
                // separate copy.
                var propsOutput = new AppBuilderContainerPropsGoo();
                propsOutput.Value = containerGoo.Value.Props;
                SetOutput(DA, 2, propsOutput);
            }

            // update tabs output
            if (containerGoo.Value.Tabs != null)
            {
                // Each tab in the final list is wrapped in its own goo, so the output contains the
                // filtered, cloned tabs rather than the raw input.
                var tabsOutput = containerGoo.Value.Tabs.Select(t => new AppBuilderTabGoo() { Value = t }).ToList();
                SetOutputList(DA, 3, tabsOutput);
            }

            // update additionalItems output
            if (containerGoo.Value.Widgets != null)
            {
                // Widgets are wrapped the same way and reflect the final list, whether it came
                // from the widget input or from the input container.
                var additionalItemsOutput = containerGoo.Value.Widgets.Select(w => new AppBuilderWidgetGenericGoo() { Value = w }).ToList();
                SetOutputList(DA, 4, additionalItemsOutput);
            }
        }

        /// <summary>
        /// The component's canvas icon, taken from the embedded resources.
        /// </summary>
        protected override Bitmap Icon => Resources.AppBuilder_FloatingContainer_24;
    }
}
