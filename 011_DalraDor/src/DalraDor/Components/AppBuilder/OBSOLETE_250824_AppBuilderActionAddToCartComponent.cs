/*
 * Builds a legacy add-to-cart action from up to ten optional inputs and emits it as a single goo
 * on output 0. SolveInstance reads each input by a fixed index that must match the order used in
 * RegisterInputParams. Any input that is empty becomes null in the model rather than a default
 * value. An image reference is created only when a URI or an export name is given. The component
 * is hidden from the toolbar through its Exposure.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;
using System;
using System.Drawing;

namespace DalraDor.Components.AppBuilder
{
  /// <summary>
  /// Creates an <see cref="AppBuilderLegacyActionPropsAddToCart"/> object and passes it downstream.
  /// </summary>
  [Obsolete]
  #pragma warning disable CS0618 // Type or member is obsolete
  public class OBSOLETE_250824_AppBuilderActionAddToCartComponent : AppBuilderBaseActionComponent
  #pragma warning restore CS0618 // Type or member is obsolete
  {
    /// <summary>
    /// Creates a new instance of <see cref="OBSOLETE_250824_AppBuilderActionAddToCartComponent"/>.
    /// </summary>
    public OBSOLETE_250824_AppBuilderActionAddToCartComponent()
      : base(
          "AddToCart Action",
          "AddToCart",
          "Create an App Builder \"Add to cart\" action. This action will only work when running the app inside an eCommerce integration for App Builder, e.g. for Shopify or WooCommerce.")
    {
    }

    /// <inheritdoc/>
    public override Guid ComponentGuid => new Guid("E650ECFF-FF3B-48C3-82BF-A75DD7A70A78");

    /// <inheritdoc/>
    public override GH_Exposure Exposure => GH_Exposure.hidden;

    /// <inheritdoc/>
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      // Registration order fixes the indices 0 to 9 that SolveInstance reads, so inserting or
      // moving a parameter here shifts every later GetData call.
      pManager.AddTextParameter("Label", "L", "Label of the button. Optional, defaults to \"Add to cart\".", GH_ParamAccess.item);
      pManager.AddTextParameter("Icon", "I", "An icon name. See list of preset icons.", GH_ParamAccess.item);
      pManager.AddTextParameter("Tooltip", "T", "Optional tooltip.", GH_ParamAccess.item);
      pManager.AddBooleanParameter("Image", "IM", "Flag to control whether an image of the scene shall be included with the model state.", GH_ParamAccess.item);
      pManager.AddTextParameter("URI", "IU", "Public URI of an image to be used instead of a screenshot.", GH_ParamAccess.item);
      // Precedence over the URI is not applied here: when both are given, SolveInstance stores
      // both the Href and the Export in the same image reference.
      pManager.AddTextParameter("Export Name", "IE", "Name of an Export Component creating the image to be used instead of a screenshot. Takes precedence over the URI.", GH_ParamAccess.item);
      pManager.AddBooleanParameter("glTF", "GL", "Flag to control whether a glTF export of the scene shall be included with the model state.", GH_ParamAccess.item);
      // The default of 1 is not applied by this component; an empty input leaves Quantity null in
      // the model.
      pManager.AddIntegerParameter("Quantity", "Q", "Quantity of the line item to add to the cart (number of units). Optional, defaults to 1.", GH_ParamAccess.item);
      pManager.AddNumberParameter("Price", "P", "Price of the product per unit.", GH_ParamAccess.item);
      pManager.AddTextParameter("Description", "D", "Description to be used for the line item.", GH_ParamAccess.item);

      // Mark all parameters as optional
      for (int i = 0; i < pManager.ParamCount; i++)
        pManager[i].Optional = true;
    }

    /// <inheritdoc/>
    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      // The single output at index 0 is what DA.SetData(0, goo) fills at the end of SolveInstance.
      pManager.AddParameter(new AppBuilderLegacyActionAddToCartParam(), "Action", "A", "An App Builder \"Add to cart\" action that can be included in an actions widget.", GH_ParamAccess.item);
    }

    /// <inheritdoc/>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // Get label
      GH_String labelGh = null;
      // GetData returns false for an empty optional input, so the label stays null; the "Add to
      // cart" default is not filled in here.
      var label = DA.GetData(0, ref labelGh) ? labelGh.Value : null;

      // Get icon
      GH_String iconGh = null;
      var icon = DA.GetData(1, ref iconGh) ? iconGh.Value : null;

      // Get tooltip
      GH_String tooltipGh = null;
      var tooltip = DA.GetData(2, ref tooltipGh) ? tooltipGh.Value : null;

      // Get image flag
      GH_Boolean includeImageGh = null;
      // The cast to bool? gives both branches of the conditional a common type, so an unset flag
      // stays null and remains distinct from an explicit false.
      var includeImage = DA.GetData(3, ref includeImageGh) ? includeImageGh.Value : (bool?)null;

      // Get image URI
      GH_String imageUriGh = null;
      var imageUri = DA.GetData(4, ref imageUriGh) ? imageUriGh.Value : null;

      // Get image export name
      GH_String imageExportNameGh = null;
      // The export name is read separately from the URI; below, the Export object is created only
      // when this value is non-null.
      var imageExportName = DA.GetData(5, ref imageExportNameGh) ? imageExportNameGh.Value : null;

      // Get glTF flag
      GH_Boolean includeGltfGh = null;
      var includeGltf = DA.GetData(6, ref includeGltfGh) ? includeGltfGh.Value : (bool?)null;

      // Get quantity
      GH_Integer quantityGh = null;
      // The same nullable pattern applies: no quantity input gives null, not 1.
      var quantity = DA.GetData(7, ref quantityGh) ? quantityGh.Value : (int?)null;

      // Get price
      GH_Number priceGh = null;
      // Price is passed through unchecked, so zero or negative values reach the model as given.
      var price = DA.GetData(8, ref priceGh) ? priceGh.Value : (double?)null;

      // Get description
      GH_String descriptionGh = null;
      var description = DA.GetData(9, ref descriptionGh) ? descriptionGh.Value : null;

      // Set output
      var goo = new AppBuilderLegacyActionAddToCartGoo
      {
        Value = new AppBuilderLegacyActionAddToCart
        {
          Properties = new AppBuilderLegacyActionPropsAddToCart
          {
            Label = label,
            Icon = icon,
            Tooltip = tooltip,
            IncludeImage = includeImage,
            Image = (imageUri == null && imageExportName == null)
            ? null
            : new AppBuilderImageRef
            {
              Href = imageUri,
              Export = (imageExportName == null) ? null : new AppBuilderImageRefExport
              { 
                Name = imageExportName
              }
            },
            IncludeGltf = includeGltf,
            Quantity = quantity,
            Price = price,
            Description = description,
          }
        }
      };

      // Runs once per solve iteration, so each iteration emits its own action built from that
      // iteration's inputs.
      DA.SetData(0, goo);
    }

    /// <inheritdoc/>
    protected override Bitmap Icon => Properties.Resources.sd_beta_icon_24x24;
  }
}
