/*
 * Turns a parameter name and an accept/reject flag into a parameter-reference goo for parameter
 * widgets. Each solve reads both inputs, falls back to null for the name and false for the flag
 * when reading fails, and writes one new reference model to the output.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using DalraDor.ParameterComponents.AppBuilder;
using System;

namespace DalraDor.Components.AppBuilder
{
  [Obsolete("This component is obsolete. Please use the latest \"Parameter Reference\" component instead.")]
  public class OBSOLETE_241014_AppBuilderParameterRefComponent : AppBuilderBaseComponent
  {
    public OBSOLETE_241014_AppBuilderParameterRefComponent()
      : base(
      "Parameter Reference",
      "ParamRef",
      "Create a parameter definition for an App Builder parameter widget that references a standard input parameter in Grasshopper."
    ) { }

    public override Guid ComponentGuid => new Guid("58454D17-E65E-487A-BDD5-CCB740B80075");
    public override GH_Exposure Exposure => GH_Exposure.hidden;

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddTextParameter(
        "Name",
        "N",
        "The name of a parameter to reference in the definition.",
        GH_ParamAccess.item
      );

      // Defaults to false, so without a connected value the parameter updates without waiting for
      // the accept step.
      pManager.AddBooleanParameter(
        "Validation",
        "V",
        "If true, updating the parameter in the web application will only happen after click the “Accept” button.",
        GH_ParamAccess.item,
        false
      );
    }
    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(new AppBuilderParameterRefParam(), "Parameter", "P", "A parameter definition that can be included in a parameter widget.", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // Collect input data
      GH_String GH_Name = null;
      // If reading fails, the reference keeps a null Name.
      string name = DA.GetData(0, ref GH_Name) ? GH_Name.Value : null;
      GH_Boolean GH_AcceptRejecteMode = null;
      // The false fallback matches the registered default, so a failed read and an unconnected
      // input give the same result.
      bool acceptRejectMode = DA.GetData(1, ref GH_AcceptRejecteMode) ? GH_AcceptRejecteMode.Value : false;

      // Create parameter
      Goos.AppBuilder.AppBuilderParameterRefGoo GH_Parameter = new();
      // The Validation input is stored as AcceptRejectMode on the model.
      GH_Parameter.Value = new()
      {
        Name = name,
        AcceptRejectMode = acceptRejectMode
      };

      // Set output data
      DA.SetData(0, GH_Parameter);
    }

    protected override System.Drawing.Bitmap Icon => Properties.Resources.AppBuilder_ParameterReference_24;
  }
}
