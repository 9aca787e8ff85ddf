/*
 * Turns four optional Grasshopper inputs into an App Builder "create model state" action. Each
 * input is read separately and left null when no data arrives, so an unset flag stays distinct
 * from false. The URI and the export name are merged into one image reference. The finished model
 * is wrapped in a goo on the single output.
 */
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using System;

namespace DalraDor.Components.AppBuilder
{
  public class AppBuilderActionCreateModelStateComponent : AppBuilderBaseActionComponent
  {
    public AppBuilderActionCreateModelStateComponent()
      : base("Create Model State Action", "CreateModelState", "Create an App Builder \"Create model state\" action.")
    { }

    public override Guid ComponentGuid => new Guid("58535E2A-830E-4147-B38D-D72F6B1F0197");

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddBooleanParameter("Image", "IM", "Flag to control whether an image of the scene shall be included with the model state.", GH_ParamAccess.item);
      pManager.AddTextParameter("URI", "IU", "Public URI of an image to be used instead of a screenshot.", GH_ParamAccess.item);
      pManager.AddTextParameter("Export Name", "IE", "Name of an Export Component creating the image to be used instead of a screenshot. Takes precedence over the URI.", GH_ParamAccess.item);
      pManager.AddBooleanParameter("glTF", "GL", "Flag to control whether a glTF export of the scene shall be included with the model state.", GH_ParamAccess.item);

      // Marks all four inputs optional so the component solves even with nothing connected; the
      // loop covers every parameter registered above it.
      for (int i = 0; i < pManager.ParamCount; i++)
        pManager[i].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(
        new AppBuilderActionCreateModelStateParam(),
        "Action", "A",
        "An App Builder \"Create model state\" action that can be used for an action control.",
        GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      GH_Boolean inputIncludeImage = null;
      // The nullable cast keeps a missing flag as null instead of defaulting to false.
      var includeImage = DA.GetData(0, ref inputIncludeImage) ? (bool?)inputIncludeImage.Value : null;

      GH_String inputHref = null;
      var href = DA.GetData(1, ref inputHref) ? inputHref.Value : null;

      GH_String inputName = null;
      var name = DA.GetData(2, ref inputName) ? inputName.Value : null;

      GH_Boolean inputIncludeGltf = null;
      var includeGltf = DA.GetData(3, ref inputIncludeGltf) ? (bool?)inputIncludeGltf.Value : null;

      var outputGoo = new AppBuilderActionCreateModelStateGoo();

      // An image reference is created only if a URI or an export name exists. For example, URI
      // "a.png" with no name gives Href "a.png" and a null Export, while neither input gives a
      // null Image. When both are set, both are stored, and precedence is left to whatever reads
      // the action.
      outputGoo.Value = new AppBuilderActionCreateModelState
      {
        Properties = new AppBuilderActionPropsCreateModelState
        {
          IncludeImage = includeImage,
          Image = href != null || name != null ? new AppBuilderImageRef
          {
            Href = href,
            Export = name != null ? new AppBuilderImageRefExport
            {
              Name = name,
            } : null,
          } : null,
          IncludeGltf = includeGltf,
        },
      };

      DA.SetData(0, outputGoo);
    }
  }
}
