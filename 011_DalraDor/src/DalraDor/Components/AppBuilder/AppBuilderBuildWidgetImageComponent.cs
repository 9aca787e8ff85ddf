/*
 * Builds an image widget from an optional image URI, export name, alt text, link and link target,
 * and outputs it wrapped in a widget goo. A warning is raised when neither a URI nor an export
 * name is given, and another when the URI is not an absolute URI. Warnings never block the output:
 * all values are stored as supplied.
 */
using System;
using Grasshopper.Kernel;
using ElviDex.SDK.Util;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;

namespace DalraDor.Components.AppBuilder
{
  /// <summary>
  /// Grasshopper Component Class used to build an image widget for the App Builder.
  /// </summary>
  public class AppBuilderBuildWidgetImageComponent : AppBuilderBaseComponent
  {
    /// <summary>
    /// Create an instance of the component
    /// </summary>
    public AppBuilderBuildWidgetImageComponent() : base(
      "Build Image Widget",
      "BuildImageWidget",
      @"Build an image widget using a URL or a reference to an image export component.")
    {
    }

    /// <inheritdoc/>
    public override Guid ComponentGuid => new Guid("1144AB24-A1E1-498A-9547-52725E33C8E1");

    /// <inheritdoc/>
    public override GH_Exposure Exposure => GH_Exposure.secondary;

    /// <inheritdoc/>
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddTextParameter(
        "URI",
        "U",
        "Public URI of an image to display in the widget. Used as fallback if no Export is referenced.",
        GH_ParamAccess.item);
      // The export name is wrapped in an export reference model instead of being stored as plain
      // text.
      pManager.AddTextParameter(
        "Export Name",
        "E",
        "Name of an Export Component creating the image to display in the widget. Takes precedence over the URI.",
        GH_ParamAccess.item);
      pManager.AddTextParameter(
        "Description",
        "D",
        "Optional description used for the HTML alt property of the image.",
        GH_ParamAccess.item);
      pManager.AddTextParameter(
        "Link",
        "L",
        "Anchor link accessed when clicking on the image.",
        GH_ParamAccess.item);
      pManager.AddTextParameter(
        "Target",
        "T",
        "Optional target used for the target property of the anchor link. By default set to _blank.",
        GH_ParamAccess.item);

      // All five inputs are optional, so the solve runs with any of them missing; the missing ones
      // stay null.
      pManager[0].Optional = true;
      pManager[1].Optional = true;
      pManager[2].Optional = true;
      pManager[3].Optional = true;
      pManager[4].Optional = true;
    }

    /// <inheritdoc/>
    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(
        new AppBuilderWidgetImageParam(),
        "Widget",
        "W",
        "An image widget that can be included in a tab or directly in a container for the web application.",
        GH_ParamAccess.item);
    }

    /// <inheritdoc/>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // Get inputs and copy to local variables
      string varURI = null;
      DA.GetData(0, ref varURI);
      string varExpName = null;
      DA.GetData(1, ref varExpName);
      string varAlt = null;
      DA.GetData(2, ref varAlt);
      string varAnchor = null;
      DA.GetData(3, ref varAnchor);
      string varTarget = null;
      // Each unset input leaves its variable null, which is what ends up on the widget properties.
      DA.GetData(4, ref varTarget);

      // Check for logic
      if (string.IsNullOrEmpty(varURI) && string.IsNullOrEmpty(varExpName))
      {
        // Only a warning: the widget is still built, with neither an image source nor an export.
        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No URI or Export Name provided.");
      }

      // Check validty of URI
      if (!string.IsNullOrEmpty(varURI) &&
        !Uri.TryCreate(varURI, UriKind.Absolute, out _))
      {
        // A relative path such as "images/a.png" fails this check but is still stored as Href
        // below.
        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "The URI is not a valid absolute URL.");
      }

      // Prepare output models & assign them all values
      var output = new AppBuilderWidgetImageGoo();
      var widget = new AppBuilderWidgetImage();
      // When both a URI and an export name are supplied, both are kept on the properties as given.
      var props = new AppBuilderWidgetPropsImage()
      {
        Href = varURI,
        Export = !string.IsNullOrEmpty(varExpName) ? new AppBuilderExportRef { Name = varExpName } : null,
        Anchor = varAnchor,
        Target = varTarget,
        Alt = varAlt,
      };
      // The props object becomes the widget's Properties, the only place the inputs are stored.
      widget.Properties = props;
      output.Value = widget;

      // Set output data
      DA.SetData(0, output);
    }
  }
}
