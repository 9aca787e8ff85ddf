/*
 * Wraps a single text name into an export-reference goo that parameter widgets can collect. Each
 * solve reads the name, builds a new reference model holding only that name and writes it to the
 * single output.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using DalraDor.ParameterComponents.AppBuilder;
using System;

namespace DalraDor.Components.AppBuilder
{
  [Obsolete("This component is obsolete. Please use the latest \"Export Reference\" component instead.")]
  public class OBSOLETE_241014_AppBuilderExportRefComponent : AppBuilderBaseComponent
  {
    public OBSOLETE_241014_AppBuilderExportRefComponent()
      : base(
      "Export Reference",
      "ExportRef",
      "Create an export definition for an App Builder parameter widget that references a ElviDex Export component."
    ) { }

    public override Guid ComponentGuid => new Guid("182B06BE-89DB-4E71-8BA7-9DBF6EDCFF0E");
    public override GH_Exposure Exposure => GH_Exposure.hidden;

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      // Registered as a required item input, since no Optional flag is set.
      pManager.AddTextParameter(
        "Name",
        "N",
        "The name of an export to reference in the definition.",
        GH_ParamAccess.item
      );
    }
    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(new AppBuilderExportRefParam(), "Export", "E", "An export definition that can be included in a parameter widget.", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // Collect input data
      GH_String GH_Name = null;
      // If GetData fails, name stays null and the reference is still built, with a null Name.
      string name = DA.GetData(0, ref GH_Name) ? GH_Name.Value : null;

      // Create export
      Goos.AppBuilder.AppBuilderExportRefGoo GH_Export = new();
      // A new model is made on every solve, so downstream widgets never share a reference instance
      // between solves.
      GH_Export.Value = new()
      {
        Name = name
      };

      // Set output data
      DA.SetData(0, GH_Export);
    }

    protected override System.Drawing.Bitmap Icon => Properties.Resources.AppBuilder_ExportReference_24;
  }
}
