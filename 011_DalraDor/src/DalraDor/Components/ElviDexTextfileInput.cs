/*
 * Reads an uploaded plain text, CSV, JSON, XML or STEP stream as a string and passes it to a
 * single text output along with the file name. Decoding goes through the shared asset utilities,
 * and their message becomes a component warning. Any exception clears both outputs through
 * SetDataError.
 */
using Grasshopper.Kernel;

using DalraDor.Properties;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace DalraDor
{
  public class ElviDexTextfileInputComponent : ElviDexFileInputComponentBase
  {
    /// <summary>
    /// Slot index of the text output, assigned in RegisterOutputParams and read by every SetData
    /// call.
    /// </summary>
    protected int _idx_out_text;

    public ElviDexTextfileInputComponent()
      : base("Import Text", "ImportTxt", "Let users upload a text file from the ElviDex viewer.", new List<string> { "text/plain", "text/csv", "application/json",
        "application/xml", "application/x-step"})
    { }

    public override GH_Exposure Exposure
    {
      get
      {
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
      _idx_out_text = pManager.AddTextParameter("Text", "T", "Imported text", GH_ParamAccess.item);
      RegisterFilenameOutput = true;
      // Runs after the text output is added, so it comes ahead of any outputs the base adds.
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
      DA.SetData(_idx_out_text, null);
      DA.SetData(IdxFilenameOutput, null);
    }

    /// <inheritdoc/>
    protected override void HandleDataStream(IGH_DataAccess DA, Stream stream, string content_type, string filename = null)
    {
      // A missing stream or content type clears both outputs and stops without a runtime message.
      if (DA == null || stream == null || content_type == null)
      {
        SetDataError(DA);
        return;
      }

      try
      {
        string message = "";
        string content = SdForGhIocContainer.AssetUtilities.DecodeStreamData(stream, content_type, ref message);

        // A non-empty message is only a warning here, and the decoded content is still output even
        // if it is null or empty.
        if (message.Length > 0)
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, message);

        DA.SetData(_idx_out_text, content);
        DA.SetData(IdxFilenameOutput, filename);
      }
      catch (Exception ex)
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Exception when reading the text: " + ex.Message);
        SetDataError(DA);
      }
    }

    public override Guid ComponentGuid
    {
      get
      {
        return ElviDex.Public.Grasshopper.GhParameterStaticComponentIds.ELVIDEX_TEXTFILEINPUT_COMPONENT_ID_2;
      }
    }

    protected override Bitmap Icon => Resources.ImportText_24;
  }
}
