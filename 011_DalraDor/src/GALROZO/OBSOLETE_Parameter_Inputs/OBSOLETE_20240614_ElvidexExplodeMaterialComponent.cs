/*
 * Splits one material into separate outputs: colour, metalness, roughness, opacity, flat shading
 * and six texture bitmaps. RegisterInputParams and RegisterOutputParams store the indices that
 * SolveInstance then uses to read the single material input and write each output. SolveInstance
 * stops with an error when the input is missing or holds no material. For a GLTF2 material it adds
 * a warning but still writes the outputs. Each texture output is set only when the material has
 * that texture type, while the five scalar outputs are always written. Opacity is output as one
 * minus the material's transparency.
 */
using Grasshopper.Kernel;
using ElviDex.Public.Grasshopper;
using ElviDex.Public.Grasshopper.Goos;
using ElviDex.Public.Grasshopper.Parameters;
using ElviDex.Public.Material;
using System;
using System.Drawing;

namespace DalraDor
{
	[Obsolete("This component is obsolete. Please create a new \"Explode Legacy Material\" component from the ElviDex tab.")]
	public class OBSOLETE_20240614_ElvidexExplodeMaterialComponent : GH_Component
	{
		#region Members
		/// <summary>
		/// Parameter indices stored at registration, so SolveInstance addresses each input and
		/// output by position.
		/// </summary>
		private int _idx_inp_material;
		private int _idx_outp_color;
		private int _idx_outp_colorMap;
		private int _idx_outp_metalness;
		private int _idx_outp_metalnessMap;
		private int _idx_outp_roughness;
		private int _idx_outp_roughnessMap;
		private int _idx_outp_opacity;
		private int _idx_outp_opacityMap;
		private int _idx_outp_normalMap;
		private int _idx_outp_bumpMap;
		private int _idx_outp_flatShading;
		#endregion

		#region Constructors
		/// <summary>
		/// Create a new instance of this Component.
		/// </summary>
		public OBSOLETE_20240614_ElvidexExplodeMaterialComponent() : base("Explode Legacy Material", "ExSDMaterial", "Extract the properties of a ElviDex Material.", "ElviDex", "\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200BDisplay") {
		}
		#endregion

		#region Properties
		public override bool IsPreviewCapable { get => false; }
		/// <summary>
		/// Hidden exposure keeps the component off the toolbar while saved documents that contain
		/// it still load.
		/// </summary>
		public override GH_Exposure Exposure => GH_Exposure.hidden;
		#endregion

		#region Methods
		protected override void RegisterInputParams(GH_InputParamManager pManager) {
			// The single material input is read item by item through MaterialParam, so
			// SolveInstance receives a MaterialGoo.
			_idx_inp_material = pManager.AddParameter(new MaterialParam(), "Material", "M", "A ElviDex PBR Material.", GH_ParamAccess.item);
		}
		/// <summary>
		/// Registers all the output parameters for this component.
		/// </summary>
		protected override void RegisterOutputParams(GH_OutputParamManager pManager) {
			// Each output is flagged optional in the same way right after it is added.
			_idx_outp_color = pManager.AddColourParameter("Color", "C", "Material color", GH_ParamAccess.item);
			pManager[_idx_outp_color].Optional = true;
			// Texture outputs use GrasshopperBitmapParam because SolveInstance writes the
			// texture's Bitmap to them.
			_idx_outp_colorMap = pManager.AddParameter(new GrasshopperBitmapParam(), "Color map", "CM", "URL of color texture map or a Grasshopper Bitmap object. \nThe object color is also affected by the Color parameter (White doesn’t affect the Color Map).", GH_ParamAccess.item);
			pManager[_idx_outp_colorMap].Optional = true;
			_idx_outp_metalness = pManager.AddNumberParameter("Metalness", "M", "Defines how much the material appears like metal.\nAccepts values from 0 (no metal) to 1 (metal).", GH_ParamAccess.item);
			pManager[_idx_outp_metalness].Optional = true;
			_idx_outp_metalnessMap = pManager.AddParameter(new GrasshopperBitmapParam(), "Metalness map", "MM", "URL or Grasshopper Bitmap object containing a metalness map. \nThe texture is multiplied by the Metalness input.", GH_ParamAccess.item);
			pManager[_idx_outp_metalnessMap].Optional = true;
			_idx_outp_roughness = pManager.AddNumberParameter("Roughness", "R", "Defines how rough a material looks. \nAccepts values from 0 (smooth) to 1 (rough).", GH_ParamAccess.item);
			pManager[_idx_outp_roughness].Optional = true;
			_idx_outp_roughnessMap = pManager.AddParameter(new GrasshopperBitmapParam(), "Roughness map", "RM", "URL or Grasshopper Bitmap object containing a roughness map. \nThe texture is multiplied by the Roughness input.", GH_ParamAccess.item);
			pManager[_idx_outp_roughnessMap].Optional = true;
			_idx_outp_opacity = pManager.AddNumberParameter("Opacity", "O", "Defines how transparent the material is. \nAccepts values from 0 (fully transparent) to 1 (fully opaque).", GH_ParamAccess.item);
			pManager[_idx_outp_opacity].Optional = true;
			_idx_outp_opacityMap = pManager.AddParameter(new GrasshopperBitmapParam(), "Opacity map", "OM", "URL or Grasshopper Bitmap containing an opacity map (or alpha map). \nThis map is a grayscale texture that defines the transparency throughout the object (black: fully transparent, white: fully opaque).", GH_ParamAccess.item);
			pManager[_idx_outp_opacityMap].Optional = true;
			_idx_outp_normalMap = pManager.AddParameter(new GrasshopperBitmapParam(), "Normal map", "NM", "URL or Grasshopper Bitmap of an RGB normal map. \nThis map affects the computed normals of each pixel fragment. \nSuperior to the bump map. \nThe bump map will be discarded if a normal map is defined.", GH_ParamAccess.item);
			pManager[_idx_outp_normalMap].Optional = true;
			_idx_outp_bumpMap = pManager.AddParameter(new GrasshopperBitmapParam(), "Bump map", "BM", "URL or Grasshopper Bitmap of a greyscale bump map. \nThe bump map defines a perceived depth in relation to the light. \nThis input is overrideen by the Normal Map when it is defined.", GH_ParamAccess.item);
			pManager[_idx_outp_bumpMap].Optional = true;
			_idx_outp_flatShading = pManager.AddBooleanParameter("Flat shading", "F", "Activate flat shading", GH_ParamAccess.item);
			pManager[_idx_outp_flatShading].Optional = true;
		}

		/// <summary>
		/// This is the method that actually does the work.
		/// </summary>
		protected override void SolveInstance(IGH_DataAccess DA) {
			// A failed read and a null goo both give the same error, and nothing is output.
			MaterialGoo inputMaterial = null;
			if (!DA.GetData(_idx_inp_material, ref inputMaterial) || inputMaterial == null)
			{
				AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input is not a ElviDex material");
				return;
			}
			// The goo can exist while its wrapped material is null, so this is checked separately
			// with the same error.
			IMaterial material = inputMaterial.Value;
			if (material == null)
			{
				AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input is not a ElviDex material");
				return;
			}
			// A GLTF2 material still goes through the extraction below, and the warning only notes
			// that this legacy output set may not carry every property.
			if (material.Version == MaterialVersion.GLTF2)
            {
				AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Some properties might be lost. Consider using the Explode glTF 2.0 Material component instead.");
			}
			// A texture type the material lacks leaves that output unset, so it stays empty rather
			// than holding a null bitmap.
			if (material.HasTexture(TextureType.Color))
				DA.SetData(_idx_outp_colorMap, material.GetTexture(TextureType.Color).Bitmap);
			if (material.HasTexture(TextureType.Metalness))
				DA.SetData(_idx_outp_metalnessMap, material.GetTexture(TextureType.Metalness).Bitmap);
			if (material.HasTexture(TextureType.Roughness))
				DA.SetData(_idx_outp_roughnessMap, material.GetTexture(TextureType.Roughness).Bitmap);
			if (material.HasTexture(TextureType.Opacity))
				DA.SetData(_idx_outp_opacityMap, material.GetTexture(TextureType.Opacity).Bitmap);
			if (material.HasTexture(TextureType.Normal))
				DA.SetData(_idx_outp_normalMap, material.GetTexture(TextureType.Normal).Bitmap);
			if (material.HasTexture(TextureType.Bump))
				DA.SetData(_idx_outp_bumpMap, material.GetTexture(TextureType.Bump).Bitmap);
			// Transparency is inverted to match the opacity output's description: a transparency
			// of 0.25 gives an opacity of 0.75, and 0 gives 1.
			var opacity = 1 - material.Transparency;
			// The scalar outputs are written whatever textures are present.
			DA.SetData(_idx_outp_color, material.Color);
			DA.SetData(_idx_outp_metalness, material.Metalness);
			DA.SetData(_idx_outp_roughness, material.Roughness);
			DA.SetData(_idx_outp_opacity, opacity);
			DA.SetData(_idx_outp_flatShading, material.FlatShading);
		}
		#endregion

		#region Common
		protected override Bitmap Icon => Properties.Resources.ExElviDexMaterial_24;
		/// <summary>
		/// Saved documents find this component by this GUID, so it has to stay unchanged.
		/// </summary>
		public override Guid ComponentGuid => new Guid("e990c168-047d-4b5b-99c0-62dd068d5eb7");
		#endregion
	}
}
