/*
 * Turns each branch of the incoming data tree into one memory stream, using an export-options
 * object picked per branch. The constructor resolves three exporter services from the container.
 * `SolveInstance` first validates the options, then routes each branch on its format. Geometry
 * formats are baked and exported through the geometry exporter. Every other format goes through
 * the general exporter. The output list holds one entry per branch, in branch order, with null
 * where an export failed.
 */
using Grasshopper.Kernel;
using ElviDex.Public.Export;
using ElviDex.Public.Grasshopper.Export;
using ElviDex.Public.Grasshopper.Goos;
using ElviDex.Public.Grasshopper.Parameters;
using ElviDex.Public.Model;
using ElviDex.Public.Rhino.Export;
using System.IO;
using System.Linq;

namespace DalraDor
{
  /// <summary>
  /// This component can transform different data
  /// - geometry
  /// - bitmap
  /// - document
  /// - plain text
  /// into streams. Those streams can then be used as outputs.
  /// </summary>
  public class CreateStreamComponent : Grasshopper.Kernel.GH_Component
  {
    #region Public

    /// <summary>
    /// Constructor
    /// </summary>
    public CreateStreamComponent()
      : base("Create stream",
             "CreateStream",
             "Create a memory stream from a set of data and a file format. Created streams can be merged using" +
             " the Zip Stream component and exported using the Stream Export Options.",
             "ElviDex",
             "\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200BOutputs")
    {
      // The services are resolved once, when the component is created, and reused for every
      // solution.
      this.GhGeometryExporter = SdForGhIocContainer.Container.Resolve<IGhGeometryExporter>();
      this.GhGeneralExporter = SdForGhIocContainer.Container.Resolve<IGhGeneralExporter>();
      this.ExportUtilities = SdForGhIocContainer.Container.Resolve<IExportUtilities>();
    }

    #endregion // #region Public

    #region Private

    private IGhGeometryExporter GhGeometryExporter
    { get; set; }

    private IGhGeneralExporter GhGeneralExporter
    { get; set; }

    private IExportUtilities ExportUtilities
    { get; set; }

    #endregion // #region Private

    #region Grasshopper.Kernel.GH_Component

    protected override void RegisterInputParams(Grasshopper.Kernel.GH_Component.GH_InputParamManager pManager)
    {
      // Tree access lets `SolveInstance` treat each branch as a separate export, yielding one
      // stream per branch.
      pManager.AddGenericParameter("Data",
                                   "D",
                                   "Data (geometry, text, bitmap, documents, streams) to be converted to a stream. " +
                                   "Multiple objects can be converted into a single stream in case of geometry and text. " +
                                   "In all other cases only the first object of each branch will be used.",
                                   GH_ParamAccess.tree);

      // Options are matched to branches by index, so the list order matters.
      pManager.AddParameter(new ExportOptionsParam(),
          "Options", "O", "List of export options for each branch of data.", GH_ParamAccess.list);

    }

    protected override void RegisterOutputParams(Grasshopper.Kernel.GH_Component.GH_OutputParamManager pManager)
    {
      pManager.AddGenericParameter("Stream", "S", "A memory stream.", GH_ParamAccess.list);
    }

    protected override void SolveInstance(Grasshopper.Kernel.IGH_DataAccess DA)
    {
      Grasshopper.Kernel.Data.GH_Structure<Grasshopper.Kernel.Types.IGH_Goo> goos;
      // If the tree cannot be read, the method returns before setting any output.
      if (!DA.GetDataTree(0, out goos))
        return;

      var gooOptions = new System.Collections.Generic.List<ExportOptionsGoo>();
      if (!DA.GetDataList(1, gooOptions))
        return;

      var options = new System.Collections.Generic.List<IRhObjectExporterOptions>();
      foreach (var optionsIn in gooOptions)
      {
        // A single invalid options item aborts the whole solution, so no branch is exported.
        if (!optionsIn.IsValid || optionsIn.Value == null)
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Please provide valid export options.");
          return;
        }
        options.Add(optionsIn.Value);
      }

      // An empty data tree with no options is allowed to pass and produces an empty output list.
      if (goos.PathCount > 0 && options.Count == 0)
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Please provide at least one options object.");
        return;
      }

      // Only a shortage of options is reported; surplus options beyond the branch count are
      // silently ignored.
      if (goos.PathCount > options.Count)
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Number of data branches is different from number of export options. Using the last options object multiple times.");
      }

      // create a stream for each data path
      var exportFailed = false;
      var streams = new System.Collections.Generic.List<Stream>();
      string err;
      for (int i = 0, l = goos.PathCount; i < l; i++)
      {
        // Checked once per branch so a long export loop can be cancelled between branches.
        if (OnPingDocument().AbortRequested)
          return;

        var data = goos.get_Branch(i);
        var dataObjects = new System.Collections.Generic.List<Grasshopper.Kernel.Types.IGH_Goo>();
        foreach (var obj in data)
        {
          // Null entries are dropped, so a branch of only nulls reaches the exporter as an empty
          // list.
          if (obj == null || !(obj is Grasshopper.Kernel.Types.IGH_Goo))
            continue;
          dataObjects.Add(obj as Grasshopper.Kernel.Types.IGH_Goo);
        }

        // The index is clamped to the last option. With 3 branches and 2 options, branches use
        // options 0, 1, 1; with a single option, every branch uses option 0.
        var opt = options[System.Math.Min(i, options.Count - 1)];

        ElviDex.Public.Assets.IAsset asset = null;

        if (this.ExportUtilities.IsGeometryFileFormat(opt.GetExportFormat()))
        {
          // Geometry is baked into the active Rhino document for export; only the first returned
          // asset becomes this branch's stream.
          asset = this.GhGeometryExporter.BakeAndExportGeometry(
            dataObjects,
            Rhino.RhinoDoc.ActiveDoc,
            null,
            opt,
            out err)?.FirstOrDefault();

          if (asset == null)
          {
            // `err` is filled only on this geometry path, so the path-specific error message
            // appears only for geometry formats.
            var path = goos.get_Path(i);
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Export failed for data branch {path}: {err}");
          }
        }
        else
        {
          // Text formats may merge several objects; for other non-geometry formats only the first
          // is used, hence the warning.
          if (dataObjects.Count > 1 && !this.ExportUtilities.IsTextFileFormat(opt.GetExportFormat()))
          {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Only the first object of each branch will be used for bitmaps, documents, or streams.");
          }
          asset = this.GhGeneralExporter.ExportData(dataObjects, opt);
        }

        if (asset == null)
        {
          exportFailed = true;
          // A null placeholder keeps output index i aligned with data branch i even when that
          // export fails.
          streams.Add(null);
        }
        else
        {
          var stream = asset.Stream;
          // Rewinding lets downstream components read the stream from its start.
          stream.Position = 0;
          streams.Add(stream);
        }
      }

      if (exportFailed)
      {
        // Failures are counted from the null placeholders. For example, two nulls out of five
        // streams gives "2 exports failed."
        var nFail = streams.Count(s => s == null);
        var word = nFail > 1 ? "exports" : "export";
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"{nFail} {word} failed.");
      }

      DA.SetDataList(0, streams);
    }

    protected override System.Drawing.Bitmap Icon
    {
      get
      {
        return DalraDor.Properties.Resources.CreateStream_24;
      }
    }

    public override Grasshopper.Kernel.GH_Exposure Exposure => GH_Exposure.quarternary;

    public override System.Guid ComponentGuid => new System.Guid("A53706E3-C8C9-4F59-8FCA-2FA690A6D47F");

    public override bool IsPreviewCapable => false;

    #endregion // #region Grasshopper.Kernel.GH_Component
  }
}
