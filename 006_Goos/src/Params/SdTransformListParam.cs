using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using GrasshopperHyperGooInfo.Properties;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using GrasshopperHyperGooInfo.Goos;

namespace GrasshopperHyperGooInfo.Params
{
  /// <summary>
  ///   Represents a parameter to hold SdTransformList Goo.
  /// </summary>
  public class SdTransformListParam : GH_PersistentParam<SdTransformListGoo>
  {
    /// <summary>
    ///   Initializes a new instance of the <see cref="SdTransformListParam" /> class.
    /// </summary>
    public SdTransformListParam()
      : base("Transform List", "ElviDexTransformList", "Contains a collection of Transforms", "Params", "Primitive")
    {
    }
  
    public override GH_Exposure Exposure
    {
      get
      {
        return GH_Exposure.obscure;
      }
    }

    /// <summary>
    ///   Provides an Icon for every component that will be visible in the User Interface.
    ///   Icons need to be 24x24 pixels.
    /// </summary>
    protected override System.Drawing.Bitmap Icon => GrasshopperHyperGooInfo.Properties.Resources.Transform_List_Param_24;

    protected override SdTransformListGoo PreferredCast(object data)
    {
      Console.WriteLine("PreferredCast");
      return base.PreferredCast(data);
    }

    /// <summary>
    ///   Gets the unique ID for this component.
    ///   Do not change this ID after release.
    /// </summary>
    public override Guid ComponentGuid => new Guid("1C2635C9-3BA1-4185-B47A-A4BCC8AFBBD9");

    protected override GH_GetterResult Prompt_Singular(ref SdTransformListGoo value)
    {
      return GH_GetterResult.cancel;
    }

    protected override GH_GetterResult Prompt_Plural(ref List<SdTransformListGoo> values)
    {
      return GH_GetterResult.cancel;
    }
  }
}
