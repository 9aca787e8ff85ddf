/*
 * Builds one value list item data record for the App Builder from seven inputs, of which only the
 * name is required. SolveInstance reads each input by the index that RegisterInputParams gives it.
 * It turns optional inputs that are not supplied into nulls and converts the colour to a hex
 * string. The result is wrapped in a goo and set on the component's only output.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;

namespace DalraDor.Components.AppBuilder
{
  /// <summary>
  /// Component creating additional data for a value list item
  /// </summary>
  public class AppBuilderParamSettingsValueListItemDataComponent : AppBuilderBaseComponent
  {
    /// <summary>
    /// Creates an instance of the component.
    /// </summary>
    public AppBuilderParamSettingsValueListItemDataComponent() : base("Value List Item Data", "VLItemData", "Additional data to use for visualizing the option in the App. Depending on the type of the Value List, some options might be ignored. Please refer to the documentation for additional information.") { }

    /// <summary>
    /// Gets the unique ID for this component. Do not change this ID after release.
    /// </summary>
    public override System.Guid ComponentGuid => new System.Guid("F7FC58ED-9266-4670-B47C-3964412CCB0A");

    public override GH_Exposure Exposure => GH_Exposure.tertiary;

    /// <summary>
    /// Registers all the input parameters for this component.
    /// </summary>
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddTextParameter("Name", "N", "Name of the Value List item.", GH_ParamAccess.item);
      pManager.AddTextParameter("DisplayName", "D", "Optional different name to be displayed in the App.", GH_ParamAccess.item);
      pManager.AddTextParameter("Tooltip", "T", "A tooltip for the item.", GH_ParamAccess.item);
      pManager.AddTextParameter("Description", "D", "A description for the item.", GH_ParamAccess.item);
      pManager.AddTextParameter("ImageUrl", "I", "An image for this item (only for image-compatible types).", GH_ParamAccess.item);
      pManager.AddColourParameter("Color", "C", "A color for this item.", GH_ParamAccess.item);
      pManager.AddBooleanParameter("Hidden", "H", "Should this item be hidden.", GH_ParamAccess.item);

      // Indices 1 to 6 follow the registration order above, so only Name at index 0 stays
      // required. Inserting or reordering inputs would shift both these flags and the indices read
      // in SolveInstance.
      pManager[1].Optional = true;
      pManager[2].Optional = true;
      pManager[3].Optional = true;
      pManager[4].Optional = true;
      pManager[5].Optional = true;
      pManager[6].Optional = true;
    }

    /// <summary>
    /// Registers all the output parameters for this component.
    /// </summary>
    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(new AppBuilderParamSettingsValueListItemDataParam(), "ItemData", "I", "Additional data related to a value list item.", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      GH_String nameGh = null;
      // GetData returns false when nothing usable arrives, which leaves the name null. A null or
      // empty name ends the solve with a warning, and no output is set.
      string name = DA.GetData<GH_String>(0, ref nameGh) ? nameGh.Value : null;
      if (string.IsNullOrEmpty(name))
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Provide a valid name.");
        return;
      }

      GH_String displayNameGh = null;
      // Each optional read falls back to null, so the model tells 'not provided' apart from an
      // empty or default value.
      string displayName = DA.GetData<GH_String>(1, ref displayNameGh) ? displayNameGh.Value : null;
      GH_String tooltipGh = null;
      string tooltip = DA.GetData<GH_String>(2, ref tooltipGh) ? tooltipGh.Value : null;
      GH_String descriptionGh = null;
      string description = DA.GetData<GH_String>(3, ref descriptionGh) ? descriptionGh.Value : null;
      GH_String imageUrlGh = null;
      string imageUrl = DA.GetData<GH_String>(4, ref imageUrlGh) ? imageUrlGh.Value : null;
      GH_Colour colorGh = null;
      // The nullable casts keep an unconnected Color null rather than black, and an unconnected
      // Hidden null rather than false.
      var color = DA.GetData<GH_Colour>(5, ref colorGh) ? (System.Drawing.Color?)colorGh.Value : null;
      GH_Boolean hiddenGh = null;
      bool? hidden = DA.GetData<GH_Boolean>(6, ref hiddenGh) ? (bool?)hiddenGh.Value : null;

      // The colour becomes an uppercase RGB hex string with alpha dropped: R=255, G=128, B=0 gives
      // #FF8000. A missing colour stays null.
      AppBuilderParamSettingsValueListItemDataGoo g = new AppBuilderParamSettingsValueListItemDataGoo
      {
        Value = new AppBuilderParamSettingsValueListItemData
        {
          Name = name,
          DisplayName = displayName,
          Tooltip = tooltip,
          Description = description,
          ImageUrl = imageUrl,
          Color = color.HasValue ? $"#{color.Value.R:X2}{color.Value.G:X2}{color.Value.B:X2}" : null,
          Hidden = hidden,
        },
      };

      DA.SetData(0, g);
    }
  }
}
