/*
 * Builds a stack widget model from five parameters, reading and writing the same indices as inputs
 * and outputs. SolveInstance starts from a clone of an incoming stack model, or a new one, and
 * overwrites label, icon and tooltip when they are supplied. A supplied widget list replaces the
 * stack's widgets with clones of its valid entries. The resulting model and each of its non-null
 * properties are then written back out on the matching indices. Warnings are raised for skipped
 * widgets and for an empty stack.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using DalraDor.Models.AppBuilder;
using DalraDor.Goos.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace DalraDor.Components.AppBuilder
{
  public class AppBuilderWidgetStackUiComponent : AppBuilderBasePassThroughComponent
  {
    public AppBuilderWidgetStackUiComponent() : base(
      "Stack Widget",
      "Stack",
      "Create an App Builder stack widget from a list of widgets.")
    { }

    public override Guid ComponentGuid => new Guid("A2DD4760-73E5-4E2C-9C6B-29C9533083DC");

    public override GH_Exposure Exposure => GH_Exposure.secondary;

    /// <summary>
    /// Must match the cases 0 to 4 in CreateTemplateParameter; any other index gets null.
    /// </summary>
    public override int TotalParamCount => 5;

    public override IGH_Param CreateTemplateParameter(int index)
    {
      switch (index)
      {
        case 0:
          return new AppBuilderWidgetStackUiParam();
        case 1:
          return new Param_String()
          {
            Name = "Label",
            NickName = "L",
            Description = "The label of the stack.",
            Optional = true,
          };
        case 2:
          return new AppBuilderIconParam();
        case 3:
          return new Param_String()
          {
            Name = "Tooltip",
            NickName = "T",
            Description = "Optional tooltip.",
            Optional = true,
          };
        case 4:
          var param = new AppBuilderWidgetGenericParam()
          {
            Description = "A list of widgets to include in the stack.\n\nRight-click this parameter to access the ElviDex Helpers with predefined options.",
            Access = GH_ParamAccess.list,
          };
          // Appends "s" to the parameter type's own Name, as this input takes a list.
          param.Name += "s";
          return param;
      }
      return null;
    }

    /// <summary>
    /// Only the label (1) and the widget list (4) are listed here; the model, icon and tooltip
    /// indices are not.
    /// </summary>
    protected override int[] DefaultVisibleInputParams => new int[] { 1, 4 };

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      AppBuilderWidgetStackUiGoo model = new AppBuilderWidgetStackUiGoo();

      if (TryGetInput(DA, 0, out AppBuilderWidgetStackUiGoo ghModelGoo) && ghModelGoo?.Value != null)
      {
        // Works on a clone of the incoming model, and ??= makes sure Properties is non-null for
        // every assignment below.
        model.Value = ghModelGoo.Value.Clone();
        model.Value.Properties ??= new AppBuilderWidgetPropsStackUi();
      }
      else
      {
        model.Value = new AppBuilderWidgetStackUi { Properties = new AppBuilderWidgetPropsStackUi() };
      }

      // Each optional field overwrites the existing value only when an input arrives; otherwise
      // the incoming model's value is kept.
      if (TryGetInput(DA, 1, out GH_String ghLabel) && ghLabel != null)
      {
        model.Value.Properties.Name = ghLabel.Value;
      }

      if (TryGetInput(DA, 2, out GH_String ghIcon) && ghIcon != null)
      {
        model.Value.Properties.Icon = ghIcon.Value;
      }

      if (TryGetInput(DA, 3, out GH_String ghTooltip) && ghTooltip != null)
      {
        model.Value.Properties.Tooltip = ghTooltip.Value;
      }

      // A supplied list replaces the existing widgets rather than appending. Null or invalid
      // entries are dropped, so three inputs with one invalid give a two-widget stack and one
      // warning.
      if (TryGetInputList(DA, 4, out List<AppBuilderWidgetGenericGoo> ghWidgetGoos))
      {
        var widgets = new List<AppBuilderWidgetGeneric>(ghWidgetGoos.Count);
        bool foundInvalidWidgets = false;
        foreach (var w in ghWidgetGoos)
        {
          if (w != null && w.IsValid)
          {
            widgets.Add(w.Value.Clone());
          }
          else
          {
            foundInvalidWidgets = true;
          }
        }
        if (foundInvalidWidgets)
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Some widgets are invalid and will be skipped.");
        }
        model.Value.Properties.Widgets = widgets;
      }

      // Also fires when an incoming stack had no widgets and no list was supplied.
      if (model.Value.Properties.Widgets == null || model.Value.Properties.Widgets.Count == 0)
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "The stack is empty, no widgets defined.");
      }

      // Outputs 1 to 3 are set only when non-null, so unset properties produce no data. Widgets
      // are wrapped in new goos for output 4.
      SetOutput(DA, 0, model);
      if (model.Value.Properties.Name != null)
        SetOutput(DA, 1, new GH_String(model.Value.Properties.Name));
      if (model.Value.Properties.Icon != null)
        SetOutput(DA, 2, new GH_String(model.Value.Properties.Icon));
      if (model.Value.Properties.Tooltip != null)
        SetOutput(DA, 3, new GH_String(model.Value.Properties.Tooltip));
      if (model.Value.Properties.Widgets != null)
      {
        List<AppBuilderWidgetGenericGoo> widgetGoos = model.Value.Properties.Widgets.Select(w => new AppBuilderWidgetGenericGoo { Value = w }).ToList();
        SetOutputList(DA, 4, widgetGoos);
      }
    }
  }
}
