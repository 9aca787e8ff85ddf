/*
 * Builds an app-builder accordion item from Grasshopper inputs. When input 0 supplies a valid
 * item, its clone is the starting point; otherwise an empty item is used. Only the fields whose
 * inputs carry data are overwritten. Each template parameter index serves as both an input and an
 * output, so SolveInstance reads inputs 0 to 5 in order and then writes each non-null field back
 * to the output at the same index.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace DalraDor.Components.AppBuilder
{
  public class AppBuilderWidgetPropsAccordionUiItemComponent : AppBuilderBasePassThroughComponent
  {
    public AppBuilderWidgetPropsAccordionUiItemComponent()
      : base("Single Accordion Widget", "SingleAccordion", "Create an App Builder single accordion widget from a list of widgets.")
    {
    }

    public override Guid ComponentGuid => new Guid("7B4E2F1A-3C8D-4A5B-9E6F-1D2C3B4A5E6F");

    public override GH_Exposure Exposure => GH_Exposure.secondary;

    /// <summary>
    /// Must stay equal to the number of cases handled in CreateTemplateParameter (0 to 5); any
    /// other index yields null.
    /// </summary>
    public override int TotalParamCount => 6;

    public override IGH_Param CreateTemplateParameter(int index)
    {
      switch (index)
      {
        case 0: return new AppBuilderWidgetPropsAccordionUiItemParam();
        case 1: return new Param_String
        {
          Name = "Label",
          NickName = "L",
          Description = "The label of the accordion item.",
          Optional = true
        };
        // SolveInstance reads this parameter back as GH_String, so the icon is stored as plain
        // text.
        case 2: return new AppBuilderIconParam();
        case 3: return new Param_String
        {
          Name = "Tooltip",
          NickName = "T",
          Description = "Optional tooltip.",
          Optional = true
        };
        case 4: return new Param_String
        {
          Name = "Value",
          NickName = "V",
          Description = "Optional unique identifier for the accordion item.",
          Optional = true
        };
        case 5:
          var widgetsParam = new AppBuilderWidgetGenericParam
          {
            Description = "A list of widgets to include in the accordion.\n\nRight-click this parameter to access the ElviDex Helpers with predefined options.",
            Access = GH_ParamAccess.list
          };
          // Appends "s" to the parameter's default name because this input takes a list rather
          // than a single widget.
          widgetsParam.Name = widgetsParam.Name + "s";
          return widgetsParam;
        default: return null;
      }
    }

    /// <summary>
    /// Indices refer to CreateTemplateParameter, so only Label and the widget list are shown by
    /// default.
    /// </summary>
    protected override int[] DefaultVisibleInputParams => new[] { 1, 5 };

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      var goo = new AppBuilderWidgetPropsAccordionUiItemGoo();

      // Try to read in the input data.
      // This makes sure that this is a pass-through component.
      // Component that wants to produce a valid AppBuilderWidgetPropsAccordionUiItemGoo  than can have 
      // properties of the incoming Goo added or changed.
      if (TryGetInput(DA, 0, out AppBuilderWidgetPropsAccordionUiItemGoo input) && input?.Value != null)
        goo.Value = input.Value.Clone();
      else
        goo.Value = new AppBuilderWidgetPropsAccordionUiItem();

      // Process inputs
      if (TryGetInput<GH_String>(DA, 1, out var gh_label) && gh_label != null)
        goo.Value.Name = gh_label.Value;
      if (TryGetInput<GH_String>(DA, 2, out var gh_icon) && gh_icon != null)
        goo.Value.Icon = gh_icon.Value;
      if (TryGetInput<GH_String>(DA, 3, out var gh_tooltip) && gh_tooltip != null)
        goo.Value.Tooltip = gh_tooltip.Value;
      if (TryGetInput<GH_String>(DA, 4, out var gh_value) && gh_value != null)
        goo.Value.Value = gh_value.Value;
      if (TryGetInputList<AppBuilderWidgetGenericGoo>(DA, 5, out var gh_widgets))
      {
        // Capacity is the incoming count, which is also the upper bound, because skipped entries
        // only make the list shorter.
        var widgets = new List<AppBuilderWidgetGeneric>(gh_widgets.Count);
        bool invalid = false;
        foreach (var widget in gh_widgets)
        {
          // Null or invalid entries are skipped instead of failing the solve. For example, three
          // inputs with one null give two cloned widgets and one warning.
          if (widget != null && widget.IsValid)
            widgets.Add(widget.Value.Clone());
          else
            invalid = true;
        }
        if (invalid)
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Some widgets are invalid and will be skipped.");
        // When the list input has data, it fully replaces any widgets inherited from input 0, even
        // if every entry was skipped and the list is empty. Without list data, the inherited
        // widgets are kept.
        goo.Value.Widgets = widgets;
      }
      // Also fires when an item arrives with no widgets and no list input overrides it.
      if (goo.Value.Widgets == null || goo.Value.Widgets.Count == 0)
        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "The accordion item is empty, no widgets defined.");

      // Set outputs
      SetOutput(DA, 0, goo);
      // Outputs whose field is null are left unset rather than set to null.
      if (goo.Value.Name != null)
        SetOutput(DA, 1, new GH_String(goo.Value.Name));
      if (goo.Value.Icon != null)
        SetOutput(DA, 2, new GH_String(goo.Value.Icon));
      if (goo.Value.Tooltip != null)
        SetOutput(DA, 3, new GH_String(goo.Value.Tooltip));
      if (goo.Value.Value != null)
        SetOutput(DA, 4, new GH_String(goo.Value.Value));
      if (goo.Value.Widgets != null)
      {
        // Each stored widget is wrapped in a new goo so the list output mirrors the widget input
        // at index 5.
        var outWidgets = goo.Value.Widgets
          .Select(w => new AppBuilderWidgetGenericGoo { Value = w })
          .ToList();
        SetOutputList(DA, 5, outWidgets);
      }
    }

    protected override Bitmap Icon => Properties.Resources.AppBuilder_SingleAccordionWidget_24;
  }
}
