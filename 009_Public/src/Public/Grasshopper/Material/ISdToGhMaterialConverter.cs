/*
 * Contract turning an IMaterial into a Rhino DisplayMaterial for a component's viewport preview,
 * with a flag to simulate glTF 2.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ElviDex.Public.Material;
using Rhino.Display;

namespace ElviDex.Public.Grasshopper.Material
{
    public interface ISdToGhMaterialConverter
	{
		DisplayMaterial DisplayMaterialFromElviDexMaterial(IMaterial mat, bool simulateGltf2, IGH_PreviewArgs args, GH_Component component);
	}
}
