/*
 * Grasshopper component that reads one model item from its input and writes the model's title,
 * slug, description and two backend IDs to five text outputs. The Register methods run before any
 * solve and store each parameter's index in the fields below. SolveInstance uses those indices and
 * calls TryGetModelInput first; if that fails, an error is shown and no output is set.
 */
namespace CyroNor.Component;

using Goo;
using Grasshopper.Kernel;
using Models;
using Parameters;

public class ElviDexModelPropertiesComponent : GH_Component
{
  public override Guid ComponentGuid => new Guid("748ACA77-23E5-4552-92AB-32D86D1A731F");
  protected override System.Drawing.Bitmap Icon => Properties.Resources.model_properties;

  /// <summary>
  /// All indices start at -1 and are replaced by the values AddParameter/AddTextParameter return,
  /// so they are only meaningful after registration.
  /// </summary>
  private int idxDescriptionOutput = -1;
  private int idxGuidOutput = -1;
  private int idxIdOutput = -1;
  private int idxModelInput = -1;
  private int idxNameOutput = -1;
  private int idxSlugOutput = -1;

  public ElviDexModelPropertiesComponent() : base("ElviDex Model Properties", "ModelProps",
    "Extract the properties associated with a ElviDex model. Local use only!", "ElviDex", "Client plugin")
  {
  }

  protected override void RegisterInputParams(GH_InputParamManager pManager)
  {
    idxModelInput = pManager.AddParameter(new ElviDexModelParameter(), "Model", "M",
      "Model to extract properties from", GH_ParamAccess.item);
  }

  protected override void RegisterOutputParams(GH_OutputParamManager pManager)
  {
    idxNameOutput = pManager.AddTextParameter("Name", "N", "Name of the ElviDex model.", GH_ParamAccess.item);
    idxSlugOutput = pManager.AddTextParameter("Slug", "S", "Slug of the ElviDex model.", GH_ParamAccess.item);
    idxDescriptionOutput = pManager.AddTextParameter("Description", "D", "Description of the ElviDex model.",
      GH_ParamAccess.item);
    idxIdOutput = pManager.AddTextParameter("ID", "I", "ID(Platform backend ID) of the ElviDex model.",
      GH_ParamAccess.item);
    idxGuidOutput = pManager.AddTextParameter("GUID", "G", "GUID(Geometry backend ID) of the ElviDex model.",
      GH_ParamAccess.item);
  }

  protected override void SolveInstance(IGH_DataAccess DA)
  {
    if (!TryGetModelInput(DA, out var model))
    {
      return;
    }

    // model is non-null here because TryGetModelInput returns true only after assigning it. The
    // "Name" output is filled from Title.
    DA.SetData(idxNameOutput, model!.Title);
    DA.SetData(idxSlugOutput, model.Slug);
    DA.SetData(idxDescriptionOutput, model.Description);
    DA.SetData(idxIdOutput, model.PlatformBackendModelId);
    DA.SetData(idxGuidOutput, model.GeometryBackendModelId);
  }

  /// <summary>
  /// Returns false with the same error in two cases: no data could be read, or the value was read
  /// but is not valid. In both cases model stays null.
  /// </summary>
  private bool TryGetModelInput(IGH_DataAccess DA, out ElviDexModel? model)
  {
    model = null;
    
    ElviDexModelGoo? modelGoo = null;
    if (!DA.GetData(idxModelInput, ref modelGoo))
    {
      AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid model value.");
      return false;
    }

    // A value that was read but reports IsValid as false is rejected like a missing one, so
    // SolveInstance never sees an invalid model.
    if (!modelGoo!.IsValid)
    {
      AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid model value.");
      return false;
    }

    model = modelGoo.Value!;
    return true;
  }
}
