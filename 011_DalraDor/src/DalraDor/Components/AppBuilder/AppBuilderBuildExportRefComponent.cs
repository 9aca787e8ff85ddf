using System;
using Grasshopper.Kernel;
using ElviDex.SDK.Util;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;

namespace DalraDor.Components.AppBuilder
{
  /// <summary>
  /// Grasshopper Component Class used to build an export reference model for the App Builder.
  /// </summary>
  public class AppBuilderBuildExportRefComponent : AppBuilderBaseComponent
  {
    /// <summary>
    /// Create an instance of the component
    /// </summary>
    public AppBuilderBuildExportRefComponent() : base(
      "Build Export Reference",
      "BuildExportRef",
      @"Build an export definition for a parameter widget that references a ElviDex Export component.")
    {
    }

    /// <inheritdoc/>
    public override Guid ComponentGuid => new Guid("182B06BE-89DB-4E71-8BA7-9DBF6EDCFF0E");

    /// <inheritdoc/>
    public override GH_Exposure Exposure => GH_Exposure.tertiary;

    /// <inheritdoc/>
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddTextParameter(
        "Name",
        "N",
        "The name of an export to reference in the definition.",
        GH_ParamAccess.item);
    }

    /// <inheritdoc/>
    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(
        new AppBuilderExportRefParam(),
        "Export",
        "E",
        "An export definition that can be included in a parameter widget.",
        GH_ParamAccess.item);
    }

    /// <inheritdoc/>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // Get inputs and copy to local variables
      string varName = null;
      DA.GetData(0, ref varName);

      // Prepare output models & assign them all values
      var output = new AppBuilderExportRefGoo();
      var model = new AppBuilderExportRef();
      model.Name = varName;
      output.Value = model;

      // Set output data
      DA.SetData(0, output);
    }
  }
}
