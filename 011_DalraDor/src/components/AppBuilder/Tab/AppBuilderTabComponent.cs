/*
 * Builds an App Builder tab model from optional Grasshopper inputs and sends it on through outputs
 * that mirror the five inputs by index. SolveInstance starts from a copy of an incoming tab, or a
 * new one, then overrides the name, icon and tooltip where they are given, and replaces the widget
 * list when a list arrives. CreateTemplateParameter supplies the parameter for each slot. Invalid
 * widgets and empty tabs raise errors, but the tab is still output.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Parameters;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;

namespace DalraDor.Components.AppBuilder
{
  /// <summary>
  /// Component for defining a tab for the AppBuilder.
  /// </summary>
  public class AppBuilderTabComponent : AppBuilderBasePassThroughComponent
  {
    public AppBuilderTabComponent()
    : base("Tab", "Tab", "Create a tab for an App Builder application container, including a list of widgets.")
    { }

    public override Guid ComponentGuid => new("A3F72C84-1E6B-4D57-B092-5F3A9D4E1C08");

    public override GH_Exposure Exposure => GH_Exposure.primary;

    /// <summary>
    /// Must match the indices handled in CreateTemplateParameter, 0 through 4; any other index gets
    /// null.
    /// </summary>
    public override int TotalParamCount => 5;

    public override IGH_Param CreateTemplateParameter(int index)
    {
      switch (index)
      {
        case 0:
          return new AppBuilderTabParam();
        case 1:
          return new Param_String
          {
            Name = "Name",
            NickName = "N",
            Description = "A name for the tab.",
            Optional = true
          };
        case 2:
          return new AppBuilderIconParam();
        case 3:
          return new Param_String
          {
            Name = "Tooltip",
            NickName = "T",
            Description = "Optional tooltip.",
            Optional = true
          };
        case 4:
          var widgetsParam = new AppBuilderWidgetGenericParam
          {
            Description = "A list of widgets to include in the tab.\n\nRight-click this parameter to access the ElviDex Helpers with predefined options.",
            Optional = true,
            Access = GH_ParamAccess.list
          };
          // Appends "s" to whatever name the widget parameter class gives, because this slot takes
          // a list.
          widgetsParam.Name += "s";
          return widgetsParam;
      }
      return null;
    }

    /// <summary>
    /// Name and Widgets are shown by default; the tab, icon and tooltip slots are hidden until
    /// enabled.
    /// </summary>
    protected override int[] DefaultVisibleInputParams => new int[] { 1, 4 };

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      AppBuilderTabGoo tabGoo = new AppBuilderTabGoo();

      // Get the input value for the tab
      if (TryGetInput<AppBuilderTabGoo>(DA, 0, out var inputTab) && inputTab?.Value != null)
        tabGoo.Value = inputTab.Value.Clone();
      else
        tabGoo.Value = new AppBuilderTab();

      if (TryGetInput<GH_String>(DA, 1, out var name) && name != null)
        tabGoo.Value.Name = name.Value;
      // After this line the name is never null, so the Name output is always set.
      if (tabGoo.Value.Name == null)
        tabGoo.Value.Name = "";
      
      if (TryGetInput<GH_String>(DA, 2, out var icon) && icon != null)
        tabGoo.Value.Icon = icon.Value;
      if (TryGetInput<GH_String>(DA, 3, out var tooltip) && tooltip != null)
        tabGoo.Value.Tooltip = tooltip.Value;
      // When no list arrives, the widgets of the incoming tab are kept as they are.
      if (TryGetInputList<AppBuilderWidgetGenericGoo>(DA, 4, out var widgets))
      {
        var widgetValues = new List<AppBuilderWidgetGeneric>(widgets.Count);
        bool invalid = false;
        // Example: three widgets with one null gives two kept widgets and one error.
        foreach (var parameter in widgets)
          if (parameter != null && parameter.IsValid)
            widgetValues.Add(parameter.Value.Clone());
          else
            invalid = true;

        if (invalid)
          AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Some widgets are invalid and will be skipped.");

        tabGoo.Value.Widgets = widgetValues;
      }

      // An empty tab still reaches the outputs; only the error marks it.
      var hasWidgets = tabGoo.Value.Widgets != null && tabGoo.Value.Widgets.Count > 0;
      if (!hasWidgets)
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "The tab is empty, no widgets defined.");

      // set the param outputs
      SetOutput(DA, 0, tabGoo);
      if (tabGoo.Value.Name != null)
        SetOutput(DA, 1, new GH_String(tabGoo.Value.Name));
      if (tabGoo.Value.Icon != null)
        SetOutput(DA, 2, new GH_String(tabGoo.Value.Icon));
      if (tabGoo.Value.Tooltip != null)
        SetOutput(DA, 3, new GH_String(tabGoo.Value.Tooltip));
      if (tabGoo.Value.Widgets != null)
      {
        // Each new wrapper holds the same widget object that is stored in the tab's list.
        var widgetGoos = tabGoo.Value.Widgets.Select(w => new AppBuilderWidgetGenericGoo { Value = w }).ToList();
        SetOutputList(DA, 4, widgetGoos);
      }
    }
  }
}
