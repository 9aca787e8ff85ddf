/*
 * A Grasshopper component that takes one display material and splits it into its diffuse, specular
 * and emission colours, its transparency and its shine. The five output slots and the input slot
 * are registered first, and their returned positions are kept in fields. SolveInstance later reads
 * and writes through those same positions.
 */
using System;
using System.Drawing;
using Grasshopper;
using Grasshopper.Kernel;
using Rhino.Display;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;

namespace DalraDor
{
  public class ElviDexExplodeGrasshopperMaterialComponent : GH_Component
  {
    /// <summary>
    /// Each index field holds the position returned when its parameter was registered, so
    /// SolveInstance addresses the same slots even if the registration order changes.
    /// </summary>
    int _idx_inp_material;

    int _idx_out_diffuse;
    int _idx_out_specular;
    int _idx_out_emission;
    int _idx_out_transparency;
    int _idx_out_shine;

    public ElviDexExplodeGrasshopperMaterialComponent() : base("Explode Grasshopper Material", "ExGHMaterial", "Extract the properties of a Grasshopper Material.", "ElviDex", "\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200BDisplay"){}
    
    public override GH_Exposure Exposure { get { return GH_Exposure.secondary; } }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      _idx_inp_material = pManager.AddGenericParameter("Material", "M", "Grasshopper material", GH_ParamAccess.item);
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      _idx_out_diffuse = pManager.AddColourParameter("Diffuse", "Kd", "Colour of the diffuse channel", GH_ParamAccess.item);
      _idx_out_specular = pManager.AddColourParameter("Specular", "Ks", "Colour of the specular highlight", GH_ParamAccess.item);
      _idx_out_emission = pManager.AddColourParameter("Emission", "Ke", "Emissive colour of the material", GH_ParamAccess.item);
      _idx_out_transparency = pManager.AddNumberParameter("Transparency", "T", "Amount of transparency (0.0 = opaque, 1.0 = transparent).", GH_ParamAccess.item);
      _idx_out_shine = pManager.AddIntegerParameter("Shine", "S", "Amount of shinyness (0 = none, 1= low shine, 100 = max shine).", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      DisplayMaterial dm = null;
      // The generic input is read as a DisplayMaterial; if the item can't be cast, the component
      // reports an error and leaves every output unset.
      if (!DA.GetData(_idx_inp_material, ref dm))
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input is not a material");
        return;
      }
      
      DA.SetData(_idx_out_diffuse, dm.Diffuse);
      DA.SetData(_idx_out_specular, dm.Specular);
      DA.SetData(_idx_out_emission, dm.Emission);
      DA.SetData(_idx_out_transparency, dm.Transparency);
      // Shine is scaled by 100 to fit the 0–100 range described on the Shine output, e.g. 0.35 is
      // sent as 35.0 to that integer parameter.
      DA.SetData(_idx_out_shine, dm.Shine * 100.0);
    }

    protected override Bitmap Icon => Properties.Resources.explode_gh_material;

    public override Guid ComponentGuid => new Guid("{7d97cb8c-efb0-456f-a54f-60e0bc6e87bb}");
  }
}
