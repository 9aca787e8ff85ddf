/*
 * Exposes an uploaded file as three Grasshopper outputs: an in-memory copy of the stream, its
 * content type, and a file ending derived from that content type. The constructor gives the base
 * class the MIME types of every supported content type. RegisterOutputParams adds the three
 * outputs after the base outputs and keeps their indices. HandleDataStream later uses those
 * indices to write its results. If any argument of HandleDataStream is null, all three outputs are
 * set to null instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Grasshopper.Kernel;
using ElviDex.Public.Grasshopper.Parameters;

namespace DalraDor
{
	[Obsolete("This component is obsolete. This component is obsolete. Please replace it with the latest version, which supports filename output.")]
	public class OBSOLETE_20240723_ElviDexStreamImportComponent : ElviDexFileInputComponentBase
  {
		
    #region Members
    /// <summary>
    /// Output positions returned by the parameter manager at registration, used by HandleDataStream
    /// and SetDataError to address the outputs.
    /// </summary>
    protected int _idx_out_stream;
    protected int _idx_out_content_type;
    protected int _idx_out_file_ending;
    #endregion
		
		#region Constructors
    /// <summary>
    /// The accepted content types are the MIMEType of each entry from the asset utilities'
    /// supported content type data, collected into a list.
    /// </summary>
    public OBSOLETE_20240723_ElviDexStreamImportComponent() : base("Import Stream", "ImportStream", "Let users upload a file from the ElviDex viewer.", SdForGhIocContainer.AssetUtilities.GetSupportedContentTypeData().Select(d=>d.MIMEType).ToList())
    {
    }
		#endregion

    #region Properties
    /// <summary>
    /// Hidden exposure keeps the component off the toolbar while documents that already contain it
    /// still load.
    /// </summary>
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
	    // The base outputs are registered first, so these three come after them and their indices
	    // are offsets past the base outputs.
	    base.RegisterOutputParams(pManager);
	    _idx_out_stream = pManager.AddGenericParameter("Stream", "S", "The content of the imported file as a stream.", GH_ParamAccess.item);
		  _idx_out_content_type = pManager.AddTextParameter("ContentType", "C", "The content type of the imported file. CAUTION: When importing from a local file for testing, the content type will be guessed from the file ending.", GH_ParamAccess.item);
		  _idx_out_file_ending  = pManager.AddTextParameter("FileEnding"  , "E", "The file ending of the imported file. CAUTION: The file ending will be inferred from the content type, even when importing from a local file for testing.", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
	    base.SolveInstance(DA);
    }
    
    private void SetDataError(IGH_DataAccess DA)
    {
      DA.SetData(_idx_out_stream, null);
      DA.SetData(_idx_out_content_type, null);
      DA.SetData(_idx_out_file_ending, null);
    }

    protected override void HandleDataStream(IGH_DataAccess DA, Stream stream, string content_type, string filename = null)
    {
      if (null == DA || null == stream || null == content_type)
      {
        SetDataError(DA);
        return;
      }

		  // Guess the file ending from the content type
	    var fileEnding = SdForGhIocContainer.AssetUtilities.FileEndingFromContentType(content_type);
		  
	    // Copy the stream to a memory stream for safety
	    var memStream = new MemoryStream();
	    // The copy gives downstream components their own stream. CopyTo leaves the copy's position
	    // at its end, so the Seek below is needed, or readers would get zero bytes.
	    stream.CopyTo(memStream);
	    // Set the stream position to the beginning
	    memStream.Seek(0, SeekOrigin.Begin);
	    
	    // Set the data in the DataAccess
	    DA.SetData(_idx_out_stream      , memStream);
      // The content type is passed through unchanged, while the file ending comes only from
      // FileEndingFromContentType.
      DA.SetData(_idx_out_content_type, content_type);
      DA.SetData(_idx_out_file_ending , fileEnding);
    }
    #endregion

    #region Common
    /// <summary>
    /// Saved documents find this component by this GUID, so changing it would stop existing files
    /// from loading it.
    /// </summary>
    public override Guid ComponentGuid => new Guid("EFEA9ED1-3B7E-4C53-A27B-95574F747A5F");
    protected override System.Drawing.Bitmap Icon => Properties.Resources.ImportStream_24;
		#endregion
  }
}
