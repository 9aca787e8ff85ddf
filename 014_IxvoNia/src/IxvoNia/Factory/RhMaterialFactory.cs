/*
 * Creates ElviDex materials as RhMaterial instances and turns them into Rhino display materials by
 * delegating to the converter injected through the constructor.
 */
using ElviDex.Public.Material;
using ElviDex.Public.Rhino.Material;

namespace ElviDex.Public.Factory
{
    public class RhMaterialFactory : IRhMaterialFactory
    {
        private ISdToRhMaterialConverter SdToRhMaterialConverter { get; set; }

        public RhMaterialFactory(ISdToRhMaterialConverter sdToRhMaterialConverter)
        {
            this.SdToRhMaterialConverter = sdToRhMaterialConverter;
        }

        public IMaterial CreateDefault()
        {
            return new RhMaterial();
        }

        public global::Rhino.Display.DisplayMaterial CreateRhinoDisplayMaterial(IMaterial material, bool simulateGltf2)
        {
            // Relies entirely on the injected converter; the factory adds no checks of its own.
            return SdToRhMaterialConverter.DisplayMaterialFromElviDexMaterial(material, simulateGltf2);
        }

        public IMaterial CreateFromRhinoDisplayMaterial(global::Rhino.Display.DisplayMaterial displayMaterial, bool flatShading)
        {
            return new RhMaterial(displayMaterial, flatShading);
        }

        /// <summary>
        /// Same as the two-argument overload with flatShading set to false.
        /// </summary>
        public IMaterial CreateFromRhinoDisplayMaterial(global::Rhino.Display.DisplayMaterial displayMaterial)
        {
            return new RhMaterial(displayMaterial, false);
        }
    }
}
