/*
 * Builds an App Builder "add to cart" action from seven optional Grasshopper inputs and outputs
 * it, wrapped in a goo, for use by an action control. SolveInstance reads each input by index in
 * the order RegisterInputParams adds them. It turns absent inputs into null and assembles the
 * nested model in one object initializer. The indices 0 to 6 in SolveInstance must stay in step
 * with the registration order, so adding or reordering inputs means changing both places.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.Properties;
using System;
using System.Drawing;

namespace DalraDor.Components.AppBuilder
{
  public class AppBuilderActionAddToCartComponent : AppBuilderBaseActionComponent
  {
    public AppBuilderActionAddToCartComponent() : 
      base("Add To Cart Action", "AddToCart", "Create an App Builder \"Add to cart\" action. This action will only work when running the app inside an eCommerce integration for App Builder, e.g. for Shopify or WooCommerce.")
    {
    }
    /// <summary>
    /// Grasshopper identifies this component in saved definitions by this GUID, so changing it
    /// orphans existing instances on the canvas.
    /// </summary>
    public override Guid ComponentGuid => new Guid("98C195D2-41C7-401C-A4F3-71EE666CCAFE");

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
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

      pManager.AddIntegerParameter(
        "Quantity",
        "Q",
        "Quantity of the line item to add to the cart (number of units). Optional, defaults to 1.",
        GH_ParamAccess.item);

      pManager.AddNumberParameter(
        "Price",
        "P",
        "Price of the product per unit.",
        GH_ParamAccess.item);

      pManager.AddTextParameter(
        "Description",
        "D",
        "Description to be used for the line item.",
        GH_ParamAccess.item);

      // Marking every input optional lets Grasshopper run SolveInstance even when inputs are
      // unconnected, which the null handling below relies on.
      for (int i = 0; i < pManager.ParamCount; i++)
      {
        pManager[i].Optional = true;
      }
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(
        new ParameterComponents.AppBuilder.AppBuilderActionAddToCartParam(),
        "Action",
        "A",
        "An App Builder \"Add to cart\" action that can be used for an action control.",
        GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // GetData returns false when an input has no data, so each unconnected input becomes null
      // rather than false, 0 or an empty string, and an unset flag stays distinct from an explicit
      // false.
      GH_Boolean includeImageGoo = null; bool? includeImage = DA.GetData(0, ref includeImageGoo) ? includeImageGoo.Value : (bool?)null;
      GH_String imageUriGoo = null; string imageUri = DA.GetData(1, ref imageUriGoo) ? imageUriGoo.Value : null;
      GH_String imageExportGoo = null; string imageExport = DA.GetData(2, ref imageExportGoo) ? imageExportGoo.Value : null;
      GH_Boolean includeGltfGoo = null; bool? includeGltf = DA.GetData(3, ref includeGltfGoo) ? includeGltfGoo.Value : (bool?)null;
      // Quantity stays null when unconnected; the default of 1 named in the input description is
      // not applied by this code.
      GH_Integer quantityGoo = null; int? quantity = DA.GetData(4, ref quantityGoo) ? quantityGoo.Value : (int?)null;
      GH_Number priceGoo = null; double? price = DA.GetData(5, ref priceGoo) ? priceGoo.Value : (double?)null;
      GH_String descriptionGoo = null; string description = DA.GetData(6, ref descriptionGoo) ? descriptionGoo.Value : null;

      AppBuilderActionAddToCartGoo addToCart = new AppBuilderActionAddToCartGoo();
      // Image stays null unless a URI or an export name was given, and Export is nested only when
      // an export name exists. With only URI "a.png", Image is {Href "a.png", Export null}. With
      // both given, Href and Export are both filled, and the precedence the description states is
      // not resolved here.
      addToCart.Value = new AppBuilderActionAddToCart
      {
        Properties = new AppBuilderActionPropsAddToCart
        {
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
          Quantity = quantity,
          Price = price,
          Description = description,
        },
      };
      DA.SetData(0, addToCart);
    }
  }
}
