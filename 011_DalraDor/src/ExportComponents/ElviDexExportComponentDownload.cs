/*
 * Provides a hidden download-export component that reuses the base validation and baking
 * unchanged. It only renames the data input to "Geometry" (nickname G) and supplies its own GUID
 * and icon.
 */
using Rhino.DocObjects;
using Rhino.Geometry;
using System;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json.Linq;
using Grasshopper.Kernel.Parameters;
using System.Linq;

namespace DalraDor
{
  [Obsolete("Use the updated ElviDexExportDownload component.")]
  public class ElviDexExportComponentDownloadObsolete : ElviDexExportComponentBaseObsolete
  {
    #region Constructor
    public ElviDexExportComponentDownloadObsolete()
            : base("ElviDexExportDownload", "SDExportDownload", "Use this component to define an export which can be downloaded from ElviDex's viewer.\n\nCAUTION: This type of export makes the exported data publicly accessible from the viewer. Use the email export component if you want the exported data to be kept private.\n\nThe nickname of this component will be shown in the download button of ElviDex's viewer, please change it according to your liking.")
    {
    } 
    #endregion

    /// <summary>
    /// The "Geometry" name keeps this input visible to the base BakeGeometry, which only searches
    /// for inputs named "Data" or "Geometry".
    /// </summary>
    protected override string DataParamName => "Geometry";
    protected override string DataParamNickname => "G";

    public override GH_Exposure Exposure => GH_Exposure.hidden;

    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
      base.RegisterInputParams(pManager);
    }

    /// <summary>
    /// Grasshopper matches saved component instances by this GUID, so it must not change if
    /// existing definitions are to load.
    /// </summary>
    public override Guid ComponentGuid => new Guid("{8E861A3F-DDAE-41DD-A896-5BFEE4E09046}");
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      base.SolveInstance(DA);
    }

    protected override System.Drawing.Bitmap Icon => Properties.Resources.sd_export_download_24x24;

  }
}
