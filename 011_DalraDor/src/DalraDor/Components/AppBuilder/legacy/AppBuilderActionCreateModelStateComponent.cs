/*
 * Hidden, obsolete component that builds a legacy "create model state" button action. It combines
 * button text (label, icon, tooltip) with options for what is saved with the model state: a scene
 * image, a substitute image given by URI or export name, and a glTF export. SolveInstance reads
 * seven optional inputs by index, turns absent ones into null, and assembles the nested model in
 * one initializer before emitting it as a goo. Its image and glTF handling is the same as in the
 * add-to-cart component.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ElviDex.SDK.Util;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;
using DalraDor.Properties;
using System;
using System.Drawing;

namespace DalraDor.Components.AppBuilder
{
  [Obsolete]
  public class OBSOLETE_250824_AppBuilderActionCreateModelStateComponent : AppBuilderBaseActionComponent
  {
    public OBSOLETE_250824_AppBuilderActionCreateModelStateComponent() :
      base("CreateModelState Action", "CreateModelState", "Create an App Builder \"Create model state\" action.")
    {
    }
    /// <summary>
    /// Keeping this GUID unchanged lets saved definitions that still contain the hidden component
    /// load.
    /// </summary>
    public override Guid ComponentGuid => new Guid("DEAA0F0C-A599-41A5-8ED4-A68B20A762D4");

    // Hides this component in the Grasshopper UI
    public override GH_Exposure Exposure => GH_Exposure.hidden;

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddTextParameter(
        "Label",
        "L",
        "Label of the button. Optional, defaults to \"Save configuration\".",
        GH_ParamAccess.item);
      pManager.AddTextParameter(
        "Icon",
        "I",
        "An icon name. See list of icons in the documentation.",
        GH_ParamAccess.item);
      pManager.AddTextParameter(
        "Tooltip",
        "T",
        "Optional tooltip.",
        GH_ParamAccess.item);

      pManager.AddBooleanParameter(
        "Image",
        "IM",
        "Flag to control whether an image of the scene shall be included with the model state.",
        GH_ParamAccess.item);

      pManager.AddTextParameter(
        "URI",
        "IU",
        "Public URI of an image to be used instead of a screenshot.",
        GH_ParamAccess.item);

      pManager.AddTextParameter(
        "Export Name",
        "IE",
        "Name of an Export Component creating the image to be used instead of a screenshot. Takes precedence over the URI.",
        GH_ParamAccess.item);

      pManager.AddBooleanParameter(
        "glTF",
        "GL",
        "Flag to control whether a glTF export of the scene shall be included with the model state.",
        GH_ParamAccess.item);

      // Every input is optional, so the component still solves with nothing connected and yields
      // an action whose properties are all null.
      for (int i = 0; i < pManager.ParamCount; i++)
      {
        pManager[i].Optional = true;
      }
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(
        new ParameterComponents.AppBuilder.AppBuilderLegacyActionCreateModelStateParam(),
        "Action",
        "A",
        "An App Builder \"Create model state\" action that can be included in an actions widget.",
        GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // Indices 0 to 6 here must match the order of registration above; inserting an input shifts
      // every later index.
      GH_String labelGoo = null; string label = DA.GetData(0, ref labelGoo) ? labelGoo.Value : null;
      GH_String iconGoo = null; string icon = DA.GetData(1, ref iconGoo) ? iconGoo.Value : null;
      GH_String tooltipGoo = null; string tooltip = DA.GetData(2, ref tooltipGoo) ? tooltipGoo.Value : null;

      // Booleans are read as nullable, so an unconnected flag gives null, which stays
      // distinguishable from an explicit false.
      GH_Boolean includeImageGoo = null; bool? includeImage = DA.GetData(3, ref includeImageGoo) ? includeImageGoo.Value : (bool?)null;
      GH_String imageUriGoo = null; string imageUri = DA.GetData(4, ref imageUriGoo) ? imageUriGoo.Value : null;
      GH_String imageExportGoo = null; string imageExport = DA.GetData(5, ref imageExportGoo) ? imageExportGoo.Value : null;

      GH_Boolean includeGltfGoo = null; bool? includeGltf = DA.GetData(6, ref includeGltfGoo) ? includeGltfGoo.Value : (bool?)null;

      AppBuilderLegacyActionCreateModelStateGoo createModelState = new AppBuilderLegacyActionCreateModelStateGoo();
      // Image is built only when a URI or an export name is present, and Export is nested only for
      // an export name. For example, export "Shot" with no URI gives {Href null, Export {Name
      // "Shot"}}, and with neither given Image is null.
      createModelState.Value = new AppBuilderLegacyActionCreateModelState
      {
        Properties = new AppBuilderLegacyActionPropsCreateModelState
        {
          Label = label,
          Icon = icon,
          Tooltip = tooltip,
          IncludeImage = includeImage,
          Image = (imageUri == null && imageExport == null) ? null : new AppBuilderImageRef
          {
            Href = imageUri,
            Export = imageExport == null? null : new AppBuilderImageRefExport
            {
              Name = imageExport,
            },
          },
          IncludeGltf = includeGltf,
        },
      };
      DA.SetData(0, createModelState);
    }

    /// <summary>
    /// Uses the beta bitmap from the resources, as the other legacy components do.
    /// </summary>
    protected override Bitmap Icon => Resources.sd_beta_icon_24x24;
  }
}
