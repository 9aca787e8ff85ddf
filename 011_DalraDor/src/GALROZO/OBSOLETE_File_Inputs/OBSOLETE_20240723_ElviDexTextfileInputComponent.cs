/*
 * Decodes an uploaded text file into a single text output. The base class accepts only five
 * content types: plain text, CSV, JSON, XML and STEP. HandleDataStream decodes the stream with
 * DecodeStreamData, which reports problems through a ref string. A non-empty message becomes a
 * warning, and the decoded text is still output. A thrown exception becomes an error, and the
 * output is set to null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper;
using ElviDex.Public.Grasshopper.Parameters;
using GH_IO.Serialization;
using System.Windows.Forms;
using System.Drawing;
using ElviDex.Public.Grasshopper;
using DalraDor.ContextMenu;

namespace DalraDor
{
	[Obsolete("This component is obsolete. This component is obsolete. Please replace it with the latest version, which supports filename output.")]
	public class OBSOLETE_20240723_ElviDexTextfileInputComponent : ElviDexFileInputComponentBase
  {
		
    #region Members
    protected int _idx_out_text;
    #endregion
		
		#region Constructors
    /// <summary>
    /// Only these five MIME types are passed to the base as accepted types.
    /// </summary>
    public OBSOLETE_20240723_ElviDexTextfileInputComponent() : base("Import Text", "ImportTxt", "Let users upload a text file from the ElviDex viewer.",new List<string>{ "text/plain", "text/csv", "application/json", "application/xml", "application/x-step" })
    {
    }
		#endregion

    #region Properties
    public override GH_Exposure Exposure => GH_Exposure.hidden;
    public override bool IsPreviewCapable { get => false; }
    #endregion

    #region Methods
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      base.RegisterInputParams(pManager);
	  }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
	    base.RegisterOutputParams(pManager);
	    // The text output's index comes after any outputs registered by the base.
	    _idx_out_text = pManager.AddTextParameter("Text", "T", "Imported text", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
			base.SolveInstance(DA);
    }
    
    private void SetDataError(IGH_DataAccess DA)
    {
      DA.SetData(_idx_out_text, null);
    }

    protected override void HandleDataStream(IGH_DataAccess DA, Stream stream, string content_type, string filename = null)
    {
      // A null argument clears the text output without adding a runtime message.
      if (null == DA || null == stream || null == content_type)
      {
        SetDataError(DA);
        return;
      }

			try
      {
				// The message starts empty, so any length above zero means the decoder reported a
				// problem through the ref parameter.
				var exceptionMessage = "";
				var text = SdForGhIocContainer.AssetUtilities.DecodeStreamData(stream, content_type, ref exceptionMessage);
				if (exceptionMessage.Length > 0)
				{
					AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, exceptionMessage);
				}
				
	      DA.SetData(_idx_out_text, text);
      }
      catch (Exception ex)
      {
	      // The exception text is shown on the component, and the output is cleared so no partial
	      // value remains.
	      AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Exception when reading the text: {ex.Message}");
	      SetDataError(DA);
      }
    }
    #endregion

    #region Common
    /// <summary>
    /// Saved documents find this component by this shared static ID.
    /// </summary>
    public override Guid ComponentGuid => GhParameterStaticComponentIds.ELVIDEX_TEXTFILEINPUT_COMPONENT_ID;
    protected override System.Drawing.Bitmap Icon => Properties.Resources.ImportText_24;
    #endregion
  }
}
