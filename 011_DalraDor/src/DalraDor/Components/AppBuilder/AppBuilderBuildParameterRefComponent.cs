using System;
using Grasshopper.Kernel;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;

namespace DalraDor.Components.AppBuilder
{
  /// <summary>
  /// Grasshopper Component Class used to build a parameter reference model for the App Builder.
  /// </summary>
  public class AppBuilderBuildParameterRefComponent : AppBuilderBaseComponent
  {
    /// <summary>
    /// Create an instance of the component
    /// </summary>
    public AppBuilderBuildParameterRefComponent() : base(
      "Build Parameter Reference",
      "BuildParamRef",
      @"Build a parameter definition for a parameter widget that references a standard input parameter in Grasshopper.")
    {
    }

    /// <inheritdoc/>
    public override Guid ComponentGuid => new Guid("58454D17-E65E-487A-BDD5-CCB740B80075");

    /// <inheritdoc/>
    public override GH_Exposure Exposure => GH_Exposure.tertiary;

    /// <inheritdoc/>
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddTextParameter(
        "Name",
        "N",
        "The name of a parameter to reference in the definition.",
        GH_ParamAccess.item);
      pManager.AddBooleanParameter(
        "Validation",
        "V",
        "If true, updating the parameter in the web application will only happen after click the “Accept” button.",
        GH_ParamAccess.item,
        false);
    }

    /// <inheritdoc/>
    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(
        new AppBuilderParameterRefParam(),
        "Parameter",
        "P",
        "A parameter definition that can be included in a parameter widget.",
        GH_ParamAccess.item);
    }

    /// <inheritdoc/>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // Get inputs and copy to local variables
      string varName = null;
      DA.GetData(0, ref varName);
      bool validationMode = false;
      DA.GetData(1, ref validationMode);

      // Prepare output models & assign them all values
      var output = new AppBuilderParameterRefGoo();
      var model = new AppBuilderParameterRef();
      model.Name = varName;
      model.AcceptRejectMode = validationMode;
      output.Value = model;

      // Set output data
      DA.SetData(0, output);
    }
  }
}
