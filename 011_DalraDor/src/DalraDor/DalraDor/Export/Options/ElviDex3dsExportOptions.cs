/*
 * Grasshopper component with no inputs that outputs a default set of exporter options switched to
 * the 3ds format. SolveInstance asks the factory for default options and tries to set the format.
 * If the options refuse it, an error is shown and nothing is written; otherwise the options go to
 * the output slot whose index the base class keeps.
 */
using Grasshopper.Kernel;
using ElviDex.Public.Export;
using ElviDex.Public.Rhino.Export;
using System;
using System.Drawing;

namespace DalraDor.Export.Option
{
  public class ElviDex3dsExportOptions : ElviDexExportOptionsBase
  {
    public ElviDex3dsExportOptions() : base(
      "3ds Export Options",
      "Export3ds",
      "Export to a 3ds file.")
    {
    }

    /// <summary>
    /// Left empty on purpose so that no inputs are registered.
    /// </summary>
    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
    }

    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
      base.RegisterOutputParams(pManager);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      IRhObjectExporterOptions option = SdForGhIocContainer.RhObjectExporterOptionsFactory.CreateDefaultOptions();
      if (!option.SetExportFormat(ExportFormat.Format3ds))
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "This export format is not allowed.");
      else
        DA.SetData(_idxOutpOption, option);
    }

    protected override Bitmap Icon => Properties.Resources._3ds_export_options;

    public override Guid ComponentGuid => new Guid("c24a2f3d-0c58-4923-83de-5ede10f0d4ed");
  }
}
