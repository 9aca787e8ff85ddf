/*
 * Creates materials as RhMaterial objects. CreateDefault gives one that wraps no Rhino display
 * material. Both CreateFromRhinoDisplayMaterial overloads wrap the given DisplayMaterial, and the
 * one-argument form passes flatShading as false.
 */
using Rhino.Display;

namespace ElviDex.Public.Factory
{
    public class RhMaterialFactory : Rhino.Material.IRhMaterialFactory
    {
        public Public.Material.IMaterial CreateDefault()
        {
            return new Rhino.Material.RhMaterial();
        }

        public Public.Material.IMaterial CreateFromRhinoDisplayMaterial(DisplayMaterial displayMaterial, bool flatShading)
        {
            return new Rhino.Material.RhMaterial(displayMaterial, flatShading);
        }

        public Public.Material.IMaterial CreateFromRhinoDisplayMaterial(DisplayMaterial displayMaterial)
        {
            return new Rhino.Material.RhMaterial(displayMaterial, false);
        }
    }
}
