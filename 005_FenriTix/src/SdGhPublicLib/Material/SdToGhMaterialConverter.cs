/*
 * Chooses the display material used to preview an ElviDex material on a Grasshopper component. A
 * selected component gets the preview's selected shade material, so the selection highlight
 * overrides the material. Otherwise the conversion is handed to the Rhino converter, and each
 * message it returns is posted as a runtime message on the component.
 */
using Grasshopper.Kernel;
using Rhino.Display;
using ElviDex.Public.Material;
using ElviDex.Public.Rhino.Material;

namespace ElviDex.Public.Grasshopper.Material
{
  public class SdToGhMaterialConverterSingleton : ISdToGhMaterialConverter
  {
    public SdToGhMaterialConverterSingleton(ISdToRhMaterialConverter sdToRhMaterialConverter)
    {
      SdToRhMaterialConverter = sdToRhMaterialConverter;
    }

    ISdToRhMaterialConverter SdToRhMaterialConverter { get; set; }

    public DisplayMaterial DisplayMaterialFromElviDexMaterial(IMaterial mat, bool simulateGltf2, IGH_PreviewArgs args, GH_Component component)
    {
      DisplayMaterial material = null;

      // set color on selection
      if (component.Attributes.Selected)
      {
        material = args.ShadeMaterial_Selected;
      }
      else
      {
        material = SdToRhMaterialConverter.DisplayMaterialFromElviDexMaterial(mat, simulateGltf2, out var messages);

        foreach (var message in messages)
        {
          // The level goes through byte into GH_RuntimeMessageLevel, so its numeric values must
          // match that enum's values.
          GH_RuntimeMessageLevel level = (GH_RuntimeMessageLevel)(byte)message.Item1;
          string messageText = message.Item2;
          component.AddRuntimeMessage(level, messageText);
        }
      }

      return material;
    }
  }
}
