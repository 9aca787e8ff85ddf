/*
 * Decodes an uploaded BMP, GIF, JPEG, PNG or TIFF stream with System.Drawing and outputs it as a
 * Grasshopper bitmap together with its pixel width and height. The success path and SetDataError
 * both use the output indices stored at registration. When reading fails, SetDataError clears
 * every output.
 */
using Grasshopper.Kernel;

using ElviDex.Public.Grasshopper.Parameters;

using DalraDor.Properties;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace DalraDor
{
  public class ElviDexImageInputComponent : ElviDexFileInputComponentBase
  {
    /// <summary>
    /// Output slot indices assigned in RegisterOutputParams; each later SetData call targets one of
    /// them.
    /// </summary>
    protected int _idx_out_bitmap;
    protected int _idx_out_width;
    protected int _idx_out_height;

    public ElviDexImageInputComponent()
      : base("Import Bitmap", "ImportBmp", "Let users upload a bitmap file from the ElviDex viewer.", new List<string> { "image/bmp", "image/gif",
        "image/jpeg", "image/png", "image/tiff" })
    { }

    public override GH_Exposure Exposure
    {
      get
      {
        // Secondary exposure places the component in the lower section of its toolbar panel.
        return GH_Exposure.secondary;
      }
    }

    public override bool IsPreviewCapable
    {
      get
      {
        return false;
      }
    }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      base.RegisterInputParams(pManager);
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      _idx_out_bitmap = pManager.AddParameter(new GrasshopperBitmapParam(), "Bitmap", "B", "Grasshopper bitmap", GH_ParamAccess.item);
      _idx_out_width = pManager.AddNumberParameter("Width", "W", "Width of the image", GH_ParamAccess.item);
      _idx_out_height = pManager.AddNumberParameter("Height", "H", "Height of the image", GH_ParamAccess.item);
      RegisterFilenameOutput = true;
      // Runs last, so bitmap, width and height take the first slots ahead of any outputs the base
      // adds.
      base.RegisterOutputParams(pManager);
    }

    /// <inheritdoc/>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      base.SolveInstance(DA);
    }

    /// <summary>
    /// Sets the output data in case of an error.
    /// </summary>
    /// <param name="DA"></param>
    private void SetDataError(IGH_DataAccess DA)
    {
      DA.SetData(_idx_out_bitmap, null);
      DA.SetData(_idx_out_width, null);
      DA.SetData(_idx_out_height, null);
      DA.SetData(IdxFilenameOutput, null);
    }

    /// <inheritdoc/>
    protected override void HandleDataStream(IGH_DataAccess DA, Stream stream, string content_type, string filename = null)
    {
      // A missing stream or content type clears all four outputs and stops without a runtime
      // message.
      if (DA == null || stream == null || content_type == null)
      {
        SetDataError(DA);
        return;
      }

      try
      {
        // Image.FromStream throws on data it cannot decode, and the catch below turns that into an
        // error message and cleared outputs; the content type is not checked here.
        var image = Image.FromStream(stream);
        // The decoded image is copied into a new Bitmap before wrapping, and width and height come
        // from the decoded image in pixels, so a 640 by 480 PNG outputs 640 and 480.
        var goo = new GrasshopperBitmapGoo(new Bitmap(image));
        DA.SetData(_idx_out_bitmap, goo);
        DA.SetData(_idx_out_width, image.Width);
        DA.SetData(_idx_out_height, image.Height);
        DA.SetData(IdxFilenameOutput, filename);
      }
      catch (Exception ex)
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Exception when reading the image: " + ex.Message);
        SetDataError(DA);
      }
    }

    public override Guid ComponentGuid
    {
      get
      {
        return ElviDex.Public.Grasshopper.GhParameterStaticComponentIds.ELVIDEX_IMAGEINPUT_COMPONENT_ID_2;
      }
    }

    protected override Bitmap Icon => Resources.ImportBitmap_24;
  }
}
