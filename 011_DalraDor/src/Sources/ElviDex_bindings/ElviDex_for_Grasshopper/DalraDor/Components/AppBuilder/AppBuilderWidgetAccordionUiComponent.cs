/*
 * Builds an accordion widget from a list of single accordion items plus an optional multiple flag
 * and optional default and current state lists, then outputs it wrapped in a goo. Each list input
 * is read in turn, null or invalid entries are dropped under one warning, and the remaining values
 * go into the properties object in the order received. Optional inputs that are not supplied
 * become null rather than empty lists.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;
using System.Linq;

namespace DalraDor.Components.AppBuilder
{
  public class AppBuilderWidgetAccordionUiComponent : AppBuilderBaseComponent
  {
    public AppBuilderWidgetAccordionUiComponent()
      : base("Multiple Accordion Widget", "MultipleAccordion", "Create an App Builder accordion widget from a list of single accordion widgets.")
    {
    }

    public override System.Guid ComponentGuid => new System.Guid("95D846A4-AA2C-4D7C-9793-D9C3EB298489");

    public override GH_Exposure Exposure => GH_Exposure.secondary;

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      // This is index 0, and the Optional flags below address inputs by registration index, so
      // reordering these calls changes which input becomes optional; Widgets itself is required.
      pManager.AddParameter(new AppBuilderWidgetPropsAccordionUiItemParam(), "Widgets", "W", "Single accordion widgets to be used as items of the multiple accordion.", GH_ParamAccess.list);
      pManager.AddBooleanParameter("Multiple", "M", "If set, multiple items can be opened at the same time.", GH_ParamAccess.item);
      pManager[1].Optional = true;
      pManager.AddTextParameter("DefaultValue", "D", "Optional default state of the accordion items. Only used for the initial state of the accordion.", GH_ParamAccess.list);
      pManager[2].Optional = true;
      pManager.AddTextParameter("Value", "V", "Optional state of the accordion items. Used to override the current state of the accordion.", GH_ParamAccess.list);
      pManager[3].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(new AppBuilderWidgetAccordionUiParam(), "Widget", "W", "An accordion widget that can be included in a tab or directly in a container for the web application.", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      ////////////////
      // Get inputs //
      ////////////////

      // Single Accordion Widgets
      var gh_widgets = new System.Collections.Generic.List<AppBuilderWidgetPropsAccordionUiItemGoo>();
      // Starts as an empty list so Items is not null even when no widgets are read.
      var widgets = new System.Collections.Generic.List<AppBuilderWidgetPropsAccordionUiItem>();

      if (DA.GetDataList(0, gh_widgets))
      {
        // All returns true for an empty list, so a present but empty input raises no warning; one
        // warning covers any number of bad entries, e.g. three items with one null warn once and
        // keep two.
        if (!gh_widgets.All(w => w != null && w.IsValid))
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Some items are invalid and will be skipped.");

        widgets = gh_widgets
          .Where(w => w != null && w.IsValid)
          .Select(g => g.Value)
          .ToList();
      }

      GH_Boolean gh_multiple = null;
      // GetData returns false when nothing is supplied, leaving multiple null, which keeps "not
      // set" distinct from an explicit false.
      bool? multiple = DA.GetData(1, ref gh_multiple)
        ? gh_multiple.Value
        : (bool?)null;

      // Default values
      var gh_defaultValues = new System.Collections.Generic.List<GH_String>();
      // Unlike the widget list, this stays null when the input is absent, so DefaultValue is null
      // instead of an empty list; Value below follows the same rule.
      System.Collections.Generic.List<string> defaultValues = null;

      if (DA.GetDataList(2, gh_defaultValues))
      {
        if (!gh_defaultValues.All(g => g != null && g.IsValid))
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Some default values are invalid and will be skipped.");

        defaultValues = gh_defaultValues
          .Where(g => g != null && g.IsValid)
          .Select(g => g.Value)
          .ToList();
      }

      // Values
      var gh_values = new System.Collections.Generic.List<GH_String>();
      System.Collections.Generic.List<string> values = null;

      if (DA.GetDataList(3, gh_values))
      {
        if (!gh_values.All(g => g != null && g.IsValid))
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Some values are invalid and will be skipped.");

        values = gh_values
          .Where(g => g != null && g.IsValid)
          .Select(g => g.Value)
          .ToList();
      }

      // The widget is built and output even when no items survive filtering, in which case Items
      // is an empty list.
      var goo = new AppBuilderWidgetAccordionUiGoo();
      goo.Value = new AppBuilderWidgetAccordionUi
      {
        Properties = new AppBuilderWidgetPropsAccordionUi
        {
          Items = widgets,
          Multiple = multiple,
          DefaultValue = defaultValues,
          Value = values
        }
      };

      ///////////////
      // Set Data //
      //////////////
      DA.SetData(0, goo);
    }
  }
}
