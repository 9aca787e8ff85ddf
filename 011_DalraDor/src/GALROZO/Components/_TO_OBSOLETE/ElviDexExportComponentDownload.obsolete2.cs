/*
 * Download export: the shared base supplies every input, the input checks and the baking. This
 * class only adds the name, the description, a fixed component id and an icon, and keeps itself
 * hidden from the toolbar. The nickname set here is the default that SolveInstance asks the user
 * to change.
 */
using Grasshopper.Kernel;
using System;
using System.Drawing;

namespace DalraDor
{
  [System.Obsolete( "Please use the updated component for downloadable exports." )]
  public class ElviDexExportComponentDownloadObsolete2
    : ElviDexExportComponentBaseObsolete2
  {
    public ElviDexExportComponentDownloadObsolete2()
      : base( "ElviDexExportDownload", "SDExportDownload", 
          "Use this component to define an export which can be downloaded from ElviDex's viewer.\n\nCAUTION: This type of export makes the exported data publicly accessible from the viewer. Use the email export component if you want the exported data to be kept private.\n\nThe nickname of this component will be shown in the download button of ElviDex's viewer, please change it according to your liking." )
    {
    }

    public override GH_Exposure Exposure
    {
      get
      {
        return GH_Exposure.hidden;
      }
    }

    protected override void RegisterInputParams( GH_Component.GH_InputParamManager pManager )
    {
      base.RegisterInputParams( pManager );
    }

    public override Guid ComponentGuid
    {
      // Grasshopper matches saved components by this id, so it has to stay fixed for existing
      // definitions to keep loading.
      get { return new Guid( "{2FF917DB-72E0-46EE-8A62-4AB5A98F00CE}" ); }
    }

    protected override void SolveInstance( IGH_DataAccess DA )
    {
      base.SolveInstance( DA );
    }

    protected override System.Drawing.Bitmap Icon
    {
      get
      {
        return DalraDor.Properties.Resources.sd_export_download_24x24;
      }
    }
  }
}
