/*
 * Builds an image widget from five optional text inputs, turning any missing input into null. The
 * URI is checked for being absolute, and an error is reported when neither a URI nor an export
 * name is given. These checks only add runtime messages, and the widget is still produced. A
 * non-empty export name is wrapped in an export reference, while the URI is always passed through
 * as Href.
 */
using System;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace DalraDor.Components.AppBuilder
{
  /// <summary>
  /// Component for defining an image widget for the AppBuilder.
  /// </summary>
  public class AppBuilderWidgetImageComponent : AppBuilderBaseComponent
  {
    public AppBuilderWidgetImageComponent()
    : base("Image Widget", "ImageWidget", "Create an App Builder image widget using a URL or a reference to an image export component.")
    { }

    public override Guid ComponentGuid => new("1144AB24-A1E1-498A-9547-52725E33C8E1");

    public override GH_Exposure Exposure => GH_Exposure.secondary;

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddTextParameter("URI", "U", "Public URI of an image to display in the widget. Used as fallback if no Export is referenced.", GH_ParamAccess.item);
      pManager.AddTextParameter("Export Name", "E", "Name of an Export Component creating the image to display in the widget. Takes precedence over the URI.", GH_ParamAccess.item);
      pManager.AddTextParameter("Description", "D", "Optional description used for the HTML alt property of the image.", GH_ParamAccess.item);
      pManager.AddTextParameter("Link", "L", "Anchor link accessed when clicking on the image.", GH_ParamAccess.item);
      pManager.AddTextParameter("Target", "T", "Optional target used for the target property of the anchor link. By default set to _blank.", GH_ParamAccess.item);

      // With every input optional, the component solves with any combination connected, and the
      // checks in SolveInstance report the missing source.
      pManager[0].Optional = true;
      pManager[1].Optional = true;
      pManager[2].Optional = true;
      pManager[3].Optional = true;
      pManager[4].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(new ParameterComponents.AppBuilder.AppBuilderWidgetImageParam(), "Widget", "W", "An image widget that can be included in a tab or directly in a container for the web application.", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // Get the inputs
      GH_String uriGoo = null;
      // GetData returns false when the input has no data, so each value falls back to null instead
      // of an empty string.
      string uri = DA.GetData(0, ref uriGoo) ? uriGoo.Value : null;
      GH_String exportNameGoo = null;
      string exportName = DA.GetData(1, ref exportNameGoo) ? exportNameGoo.Value : null;
      GH_String descriptionGoo = null;
      string description = DA.GetData(2, ref descriptionGoo) ? descriptionGoo.Value : null;
      GH_String linkGoo = null;
      string link = DA.GetData(3, ref linkGoo) ? linkGoo.Value : null;
      GH_String targetGoo = null;
      string target = DA.GetData(4, ref targetGoo) ? targetGoo.Value : null;

      // This adds an error but does not return, so a widget with neither Href nor Export is still
      // output.
      if (string.IsNullOrEmpty(uri) && string.IsNullOrEmpty(exportName))
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "No URI or Export Name provided.");

      // A relative path such as "images/a.png" fails the absolute check, while a null or empty URI
      // skips it.
      if (!string.IsNullOrEmpty(uri) && !Uri.TryCreate(uri, UriKind.Absolute, out Uri _))
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "The URI is not a valid absolute URL.");

      // Create the image goo object
      var imageGoo = new Goos.AppBuilder.AppBuilderWidgetImageGoo();
      // Inputs map to properties as follows: description becomes Alt, link becomes Anchor, and
      // target is copied unchanged, so it stays null when it is not supplied.
      imageGoo.Value = new Models.AppBuilder.AppBuilderWidgetImage()
      {
        Properties = new Models.AppBuilder.AppBuilderWidgetPropsImage()
        {
          Href = uri,
          Export = string.IsNullOrEmpty(exportName) ? null : new Models.AppBuilder.AppBuilderWidgetPropsImageExportRef { Name = exportName },
          Anchor = link,
          Target = target,
          Alt = description
        }
      };

      // Set the output
      DA.SetData(0, imageGoo);
    }
  }
}
