/*
 * Builds a parameter widget from optional lists of parameter references and export references.
 * Each list is read, checked for null or invalid goos, filtered and unwrapped to its models. Both
 * lists are then placed in the widget's Properties, and one widget goo is written out. A remark
 * flags dropped entries per list, and another flags a widget with neither parameters nor exports.
 */
using Grasshopper.Kernel;
using DalraDor.ParameterComponents.AppBuilder;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalraDor.Components.AppBuilder
{
  [Obsolete("This component is obsolete. Please use the latest \"Parameter Widget\" component instead.")]
  public class OBSOLETE_241014_AppBuilderWidgetAccordionComponent : AppBuilderBaseComponent
  {
    public OBSOLETE_241014_AppBuilderWidgetAccordionComponent()
      : base(
      "Parameter Widget",
      "ParamWidget",
      "Create an App Builder parameter widget from a list of parameters."
    ) { }

    public override Guid ComponentGuid => new Guid("1928B64F-F081-4895-897D-A05389C6BA93");
    public override GH_Exposure Exposure => GH_Exposure.hidden;

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddParameter(
        new AppBuilderParameterRefParam(),
        "Parameters",
        "P",
        "A list of parameters to include in the widget.",
        GH_ParamAccess.list
      );
      pManager.AddParameter(
        new AppBuilderExportRefParam(),
        "Exports",
        "E",
        "A list of exports to include in the widget.",
        GH_ParamAccess.list
      );

      // Both inputs are optional, so a widget with only exports or only parameters can still be
      // built.
      pManager[0].Optional = true;
      pManager[1].Optional = true;
    }
    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(new AppBuilderWidgetAccordionParam(), "Widget", "W", "A parameter widget that can be included in a tab or directly in a container for the web application.", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // Collect input data
      List<Goos.AppBuilder.AppBuilderParameterRefGoo> parameters = [];
      // Starts as null, not empty. A missing input leaves Parameters null on the model, while a
      // connected list whose entries are all invalid gives an empty list.
      List<Models.AppBuilder.AppBuilderParameterRef> parameterList = null;
      if (DA.GetDataList(0, parameters))
      {
        // For example, 2 references with 1 null gives this remark and keeps 1.
        if (!parameters.All(p => p != null && p.IsValid))
          AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Some parameter references are invalid and will be skipped.");

        parameterList = parameters.Where(p => p != null && p.IsValid).Select(t => t.Value).ToList();
      }
      List<Goos.AppBuilder.AppBuilderExportRefGoo> exports = [];
      // Same null-versus-empty rule as parameterList: null only when the export input has no data.
      List<Models.AppBuilder.AppBuilderExportRef> exportList = null;
      if (DA.GetDataList(1, exports))
      {
        if (!exports.All(e => e != null && e.IsValid))
          AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Some export references are invalid and will be skipped.");

        exportList = exports.Where(e => e != null && e.IsValid).Select(t => t.Value).ToList();
      }
      // The nested checks raise the remark only when both lists are null or empty. Parameters
      // alone or exports alone are enough to avoid it.
      if (parameterList == null || parameterList.Count == 0)
        if (exportList == null || exportList.Count == 0)
          AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "The widget is empty, no parameter or export references defined.");

      // Create widget
      Goos.AppBuilder.AppBuilderWidgetAccordionGoo GH_Widget = new();
      // The lists go into a nested Properties object rather than onto the widget itself, so the
      // null or empty state of each list is passed on unchanged.
      GH_Widget.Value = new()
      {
        Properties = new()
        {
          Parameters = parameterList,
          Exports = exportList
        }
      };

      // Set output data
      DA.SetData(0, GH_Widget);
    }

    protected override System.Drawing.Bitmap Icon => Properties.Resources.AppBuilder_ParameterWidget_24;
  }
}
