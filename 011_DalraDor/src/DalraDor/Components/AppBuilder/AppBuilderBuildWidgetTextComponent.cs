using System;
using Grasshopper.Kernel;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;

namespace DalraDor.Components.AppBuilder
{
  /// <summary>
  /// Grasshopper Component Class used to build a parameter text widget for the App Builder.
  /// </summary>
  public class AppBuilderBuildWidgetTextComponent : AppBuilderBaseComponent
  {
    /// <summary>
    /// Create an instance of the component
    /// </summary>
    public AppBuilderBuildWidgetTextComponent() : base(
      "Build Text Widget",
      "BuildTextWidget",
      @"Build a text widget using plain text or markdown.")
    {
    }

    /// <inheritdoc/>
    public override Guid ComponentGuid => new Guid("16473C75-5F21-40EB-BE7C-6802B0463DFA");

    /// <inheritdoc/>
    public override GH_Exposure Exposure => GH_Exposure.secondary;

    /// <inheritdoc/>
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddTextParameter(
        "Text",
        "T",
        "The text to display in the widget. Plain text or a custom markdown syntax can be used.",
        GH_ParamAccess.item);
    }

    /// <inheritdoc/>
    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(
        new AppBuilderWidgetTextParam(),
        "Widget",
        "W",
        "A text widget that can be included in a tab or directly in a container for the web application.",
        GH_ParamAccess.item);
    }

    /// <inheritdoc/>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // Get inputs and copy to local variables
      string varMarkdown = null;
      DA.GetData(0, ref varMarkdown);

      // Prepare output models & assign them all values
      var output = new AppBuilderWidgetTextGoo();
      var widget = new AppBuilderWidgetText();
      var props = new AppBuilderWidgetPropsText()
      {
        Markdown = varMarkdown,
      };
      widget.Properties = props;
      output.Value = widget;

      // Set output data
      DA.SetData(0, output);
    }
  }
}
