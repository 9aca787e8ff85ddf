/*
 * Wraps one text input, treated as plain text or markdown, in a text widget goo. The input is
 * passed through unchanged as the widget's Markdown property.
 */
using System;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;

namespace DalraDor.Components.AppBuilder
{
  /// <summary>
  /// Component for defining a text widget for the AppBuilder.
  /// </summary>
  public class AppBuilderWidgetTextComponent : AppBuilderBaseComponent
  {
    public AppBuilderWidgetTextComponent()
    : base("Text Widget", "TextWidget", "Create an App Builder text widget using plain text or markdown.")
    { }

    public override Guid ComponentGuid => new("16473C75-5F21-40EB-BE7C-6802B0463DFA");

    public override GH_Exposure Exposure => GH_Exposure.secondary;

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      // The input is not marked optional, unlike the image widget inputs.
      pManager.AddTextParameter("Text", "T", "The text to display in the widget. Plain text or a custom markdown syntax can be used.", GH_ParamAccess.item);
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(new AppBuilderWidgetTextParam(), "Widget", "W", "A text widget that can be included in a tab or directly in a container for the web application.", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // Get the inputs
      GH_String textGooInput = null;
      // The text falls back to null when GetData finds no value.
      string text = DA.GetData(0, ref textGooInput) ? textGooInput.Value : null;

      // Create the text goo object
      var textGoo = new AppBuilderWidgetTextGoo();
      // No parsing or validation is done here, and the raw string becomes Markdown as is.
      textGoo.Value = new AppBuilderWidgetText()
      {
        Properties = new AppBuilderWidgetPropsText()
        {
          Markdown = text
        }
      };

      // Set the output
      DA.SetData(0, textGoo);
    }
  }
}
