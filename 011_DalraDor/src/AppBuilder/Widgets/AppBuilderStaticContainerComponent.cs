/*
 * Builds an App Builder container from an optional starting container, a location and lists of
 * tabs and widgets, then emits the container together with its name, tabs and widgets.
 * CreateTemplateParameter defines the four parameters by index in the order container, location,
 * tabs, widgets, and SolveInstance reads and writes data at those same indices. SolveInstance
 * starts from the incoming container or an empty one, appends clones of the valid tabs and
 * widgets, and resolves the location text into a predefined location value or a custom name before
 * setting the outputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ElviDex.SDK.Util;

namespace DalraDor.Components.AppBuilder
{
  public class AppBuilderStaticContainerComponent 
  : AppBuilderBasePassThroughComponent
  {
    #region Constructor
    public AppBuilderStaticContainerComponent()
    : base("Container", "Container", "Create a container for an App Builder application at a named location (top, bottom, left, right, or custom), including a list of tabs and/or widgets.")
    {
    }
    #endregion

    #region Public properties
    public override Guid ComponentGuid => new Guid("94825F28-0358-41EA-97B6-525D1B2CD666");
    public override GH_Exposure Exposure => GH_Exposure.primary;
    /// <summary>
    /// Must match the four cases handled in CreateTemplateParameter, indices 0 to 3.
    /// </summary>
    public override int TotalParamCount => 4; // Container, Location, Tabs, Widgets
    
    #endregion
    #region Public methods

    public override IGH_Param CreateTemplateParameter(int index)
    {
      switch (index)
      {
        case 0:
          return new ParameterComponents.AppBuilder.AppBuilderContainerParam();
        case 1:
          // Only text locations are enabled, which fits SolveInstance, since it handles the
          // location only when it arrives as a GH_String.
          return new ParameterComponents.AppBuilder.AppBuilderContainerLocationParam() { AllowSetString = true, AllowSet3DPoint = false, AllowSetScreenPoint = false };
        case 2:
          {
            var tabParam = new ParameterComponents.AppBuilder.AppBuilderTabParam();
            // Appends "s" to the parameter's own name so the list input reads as plural, and the
            // description below reuses that changed name.
            tabParam.Name = tabParam.Name + "s";
            tabParam.Description = "A list of " + tabParam.Name + " to structure the container.\n\nRight-click this parameter to access the ElviDex Helpers with predefined options.";
            tabParam.Access = GH_ParamAccess.list;
            return tabParam;
          }
        case 3:
          {
            var widgetParam = new ParameterComponents.AppBuilder.AppBuilderWidgetGenericParam();
            widgetParam.Name = widgetParam.Name + "s";
            widgetParam.Description = "A list of " + widgetParam.Name + " to include directly in the container. If tabs are defined, those " + widgetParam.Name + " will be included in all tabs.\n\nRight-click this parameter to access the ElviDex Helpers with predefined options.";
            widgetParam.Access = GH_ParamAccess.list;
            // Only the widget list is marked optional; the tab parameter keeps whatever its own
            // class sets.
            widgetParam.Optional = true;
            return widgetParam;
          }
        default:
          // Any index outside 0 to 3 yields no parameter.
          return null;
      }
    }

    /// <summary>
    /// Override the default visible params to show the param for this component
    /// </summary>
    protected override int[] DefaultVisibleInputParams => new[] { 1, 2, 3 };

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // Checks only the location input, index 1, as listed in _validationIndices.
      if (HasInputErrors(_validationIndices))
      {
        return;
      }


      // Get start container from input or empty container
      var container = new Goos.AppBuilder.AppBuilderContainerGoo();
      if (TryGetInput<Goos.AppBuilder.AppBuilderContainerGoo>(DA, 0, out var goo)
        && goo?.Value != null)
      {
        // Builds a new model from the incoming container, so the steps below set the name and
        // lists on this new model; a missing or null input gives an empty container instead.
        container.Value = new Models.AppBuilder.AppBuilderContainer(goo.Value);
      }
      else
      {
        container.Value = new Models.AppBuilder.AppBuilderContainer();
      }

      // Get tabs if any, and create a copy of the list
      if (TryGetInputList(DA, 2, out List<Goos.AppBuilder.AppBuilderTabGoo> tabsGoo) && tabsGoo.Count > 0)
      {
        // Tabs already on the container are kept and the new ones appended: for example, 2
        // existing tabs plus 3 valid inputs give 5 tabs.
        var tabs = container.Value.Tabs ?? new List<Models.AppBuilder.AppBuilderTab>(tabsGoo.Count);

        bool missingInput = false;
        foreach (var tabParam in tabsGoo)
        {
          // Null or invalid entries are dropped, and however many there are, only one warning is
          // raised.
          if (tabParam != null && tabParam.IsValid)
            tabs.Add(tabParam.Value.Clone());
          else
            missingInput = true;
        }
        if (missingInput)
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Some tabs are invalid and will be skipped.");
        }

        container.Value.Tabs = tabs;
      }

      // Get widgets if any, and create a copy of the list
      if (TryGetInputList(DA, 3, out List<Goos.AppBuilder.AppBuilderWidgetGenericGoo> widgetsGoo) && widgetsGoo.Count > 0)
      {
        var widgets = container.Value.Widgets ?? new List<Models.AppBuilder.AppBuilderWidgetGeneric>(widgetsGoo.Count);

        bool missingInput = false;
        foreach (var widgetParam in widgetsGoo)
        {
          if (widgetParam != null && widgetParam.IsValid)
            widgets.Add(widgetParam.Value.Clone());
          else
            missingInput = true;
        }
        if (missingInput)
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Some widgets are invalid and will be skipped.");
        }

        container.Value.Widgets = widgets;
      }

      // Check whether there are any tabs or widgets
      bool hasWidgetsOrTabs = (container.Value.Tabs?.Count > 0 || container.Value.Widgets?.Count > 0);

      // Handle location input
      if (TryGetInput<IGH_Goo>(DA, 1, out var locationInput)
        && locationInput is GH_String locationString)
      {
        // String input
        if (!ParameterComponents.AppBuilder.AppBuilderContainerLocationParam.TryParseLocationEnum(locationString.Value, out var locationEnum, out _) && !string.IsNullOrEmpty(locationString.Value))
        {
          // Text that does not parse as a predefined location and is not empty becomes a custom
          // container name.
          container.Value.Name = locationString.Value;
        }
        else
        {
          // Set predefined location
          container.Value.Name = locationEnum.GetEnumMemberValue();
        }
      }
      else
      {
        // With no text location, a name carried over from the incoming container is kept; if there
        // is none, the component reports an error when there is content (a warning otherwise) and
        // stops before setting any output.
        if (string.IsNullOrEmpty(container.Value.Name))
        {
          AddRuntimeMessage(hasWidgetsOrTabs ? GH_RuntimeMessageLevel.Error : GH_RuntimeMessageLevel.Warning, "Provide a location.");

          // Return early if there is no input, name etc is empty anyway and we don't want to spam warnings
          return;
        }
      }

      // An empty container is still output, only with a warning.
      if (!hasWidgetsOrTabs)
        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "The container is empty, no tabs or widgets defined.");

      SetOutput(DA, 0, container);

      // Set name output if index is valid and a name is set
      var nameIndex = GetOutputIndex(1);
      // GetOutputIndex can return a negative value, which skips the name output; an empty name is
      // also not written.
      if (nameIndex >= 0 && !string.IsNullOrEmpty(container.Value.Name))
      {
        DA.SetData(nameIndex, new GH_String(container.Value.Name));
      }

      // Outputs every tab on the container, including those carried over from the incoming
      // container, each wrapped in a new goo.
      if (container.Value.Tabs != null)
      {
        var tabs = container.Value.Tabs
          .Select(t => new Goos.AppBuilder.AppBuilderTabGoo() { Value = t }).ToList();
        SetOutputList(DA, 2, tabs);
      }

      if (container.Value.Widgets != null)
      {
        var widgets = container.Value.Widgets
          .Select(w => new Goos.AppBuilder.AppBuilderWidgetGenericGoo() { Value = w }).ToList();
        SetOutputList(DA, 3, widgets);
      }
    }

    #endregion

    #region Protected methods and properties
    protected override System.Drawing.Bitmap Icon => Properties.Resources.AppBuilder_StaticContainer_24;
    #endregion

    #region Private own properties
    /// <summary>
    /// Indices passed to HasInputErrors at the start of SolveInstance.
    /// </summary>
    private static readonly int[] _validationIndices = new int[] { 1 };
    #endregion
  }
}
