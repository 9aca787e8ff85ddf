/*
 * A Grasshopper component that builds a glTF 2.0 material from whichever of its inputs carry data.
 * SolveInstance walks every input in order and stores each value it gets under the parameter's
 * registered name. It fills in a "Name" entry when none was supplied. It then passes the
 * dictionary to GhMaterialFactory, reports the factory's errors and warnings on the component, and
 * emits the result wrapped in a MaterialGoo. The dictionary keys are the parameter names given in
 * RegisterInputParams, so renaming a parameter changes what the factory receives.
 */
using System;
using System.Collections.Generic;
using ElviDex.Public.Grasshopper.Goos;
using ElviDex.Public.Grasshopper.Parameters;
using Grasshopper.Kernel;
using DalraDor.Properties;
using ElviDex.Public.Material;
using Grasshopper.Kernel.Types;
using static ElviDex.Public.Grasshopper.Utils.IocContainer;

namespace DalraDor
{
    public class ElviDexGltf2MaterialComponent : GH_Component
    {
        /// <summary>
        /// Slot indexes returned by pManager in the order the inputs are added; SolveInstance reads
        /// inputs by loop position, so the registration order and these indexes line up.
        /// </summary>
        private int _idx_inp_name;
        private int _idx_inp_baseColorFactor;
        private int _idx_inp_baseColorTexture;
        private int _idx_inp_metallicFactor;
        private int _idx_inp_roughnessFactor;
        private int _idx_inp_metallicRoughnessTexture;
        private int _idx_inp_normalTexture;
        private int _idx_inp_emissiveFactor;
        private int _idx_inp_emissiveTexture;
        private int _idx_inp_alphaMode;
        private int _idx_inp_alphaCutoff;
        private int _idx_inp_doubleSided;

        /// <summary>
        /// Nickname assigned by the base constructor, kept so SolveInstance can tell a nickname the
        /// user typed from the untouched default.
        /// </summary>
        private readonly string DefaultNickName;

        public ElviDexGltf2MaterialComponent()
          : base("​​​​​glTF 2.0 Material",
              "glTF2Material",
              "Define glTF 2.0 material properties for displaying geometry in the ElviDex viewer.\n\nPlease make sure to use publicly accessible URLs for your texture images. Once images have been accessed for the first time after uploading of your model, they will be cached and the URLs will not be accessed anymore, and can thus safely be deactivated.",
              "ElviDex",
              "​​​​​​​​​Display")
        {
            // Captured before the user can rename the component, so it always holds the default
            // nickname passed to the base constructor.
            DefaultNickName = base.NickName;
        }

        /// <summary>
        /// The component only outputs material data, so there is no geometry for Grasshopper to
        /// preview.
        /// </summary>
        public override bool IsPreviewCapable => false;


        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Optional with no default: when nothing is connected, GetData returns false and no
            // "Name" key is stored, which sends SolveInstance into the automatic naming branch.
            _idx_inp_name = pManager.AddTextParameter("Name", "N", "Optional name of material", GH_ParamAccess.item);
            pManager[_idx_inp_name].Optional = true;

            // Because a default colour is given, GetData yields white when the input is
            // unconnected, so this key reaches the factory even without a wire.
            _idx_inp_baseColorFactor = pManager.AddColourParameter("BaseColorFactor", "CF", "Base color of the material, its alpha channel can be used to control opacity. Can be modulated by using a BaseColorTexture.", GH_ParamAccess.item, System.Drawing.Color.White);
            pManager[_idx_inp_baseColorFactor].Optional = true;

            // Texture inputs have no default, so their keys appear in the dictionary only when
            // something is connected.
            _idx_inp_baseColorTexture = pManager.AddParameter(new ImageParam(), "BaseColorTexture", "CT", "Base color texture image. Please supply a bitmap or a publicly accessible URL. Will be multiplied by the BaseColorFactor", GH_ParamAccess.item);
            pManager[_idx_inp_baseColorTexture].Optional = true;

            // Defaults 0 and 1 are stored as given; nothing in this component checks that the
            // values stay within 0 to 1.
            _idx_inp_metallicFactor = pManager.AddNumberParameter("MetallicFactor", "MF", "Defines how much the material appears like metal. Accepts values from 0 (no metal) to 1 (metal). Can be modulated by a MetallicRoughnessTexture.", GH_ParamAccess.item, 0);
            pManager[_idx_inp_metallicFactor].Optional = true;

            _idx_inp_roughnessFactor = pManager.AddNumberParameter("RoughnessFactor", "RF", "Defines how rough the material appears. Accepts values from 0 (smooth) to 1 (rough). Can be modulated by a MetallicRoughnessTexture.", GH_ParamAccess.item, 1);
            pManager[_idx_inp_roughnessFactor].Optional = true;

            _idx_inp_metallicRoughnessTexture = pManager.AddParameter(new ImageParam(), "MetallicRoughnessTexture", "MRT", "The metallic roughness texture image. Please supply a bitmap or a publicly accessible URL. The blue channel of this image defines metalness, the green channel defines roughness", GH_ParamAccess.item);
            pManager[_idx_inp_metallicRoughnessTexture].Optional = true;

            _idx_inp_normalTexture = pManager.AddParameter(new ImageParam(), "NormalTexture", "NT", "The normal texture image. Please supply a bitmap or a publicly accessible URL", GH_ParamAccess.item);
            pManager[_idx_inp_normalTexture].Optional = true;

            _idx_inp_emissiveFactor = pManager.AddColourParameter("EmissiveFactor", "EF", "Defines how emissive the material appears. Can be modulated by using an EmissiveTexture.", GH_ParamAccess.item, System.Drawing.Color.Black);
            pManager[_idx_inp_emissiveFactor].Optional = true;

            _idx_inp_emissiveTexture = pManager.AddParameter(new ImageParam(), "EmissiveTexture", "ET", "The emissive texture image. Please supply a bitmap or a publicly accessible URL", GH_ParamAccess.item);
            pManager[_idx_inp_emissiveTexture].Optional = true;

            // The text is not checked against OPAQUE, BLEND or MASK here; whatever the user types
            // is passed to the factory.
            _idx_inp_alphaMode = pManager.AddTextParameter("AlphaMode", "AM", "One of OPAQUE (ignore the base color alpha channel), BLEND (use the base color alpha channel), MASK (don’t show parts whose alpha value is below AlphaCutoff).", GH_ParamAccess.item, "OPAQUE");
            pManager[_idx_inp_alphaMode].Optional = true;

            _idx_inp_alphaCutoff = pManager.AddNumberParameter("AlphaCutoff", "AC", "The alpha cutoff value of the material.", GH_ParamAccess.item, 0.5);
            pManager[_idx_inp_alphaCutoff].Optional = true;

            _idx_inp_doubleSided = pManager.AddBooleanParameter("DoubleSided", "DS", "Specifies whether the material is double sided.", GH_ParamAccess.item, true);
            pManager[_idx_inp_doubleSided].Optional = true;
        }

        int _idx_outp_material;

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Item access: each solve produces exactly one material.
            _idx_outp_material = pManager.AddParameter(new MaterialParam(), "Material", "M", "glTF 2.0 Material, connect this to a glTF 2.0 Display component.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // COLLECT DATA
            var mat_properties = new Dictionary<string, IGH_Goo>();
            // A dictionary Add throws on a repeated key, so this loop depends on every input
            // parameter having a distinct Name; inputs for which GetData fails are simply left
            // out.
            for (var i = 0; i < Params.Input.Count; i++)
            {
                var param = Params.Input[i];
                IGH_Goo goo = null;
                if (DA.GetData(i, ref goo))
                {
                    // The value is stored after GhCasting.UnwrapNewtonsoftJsonObjects rather than
                    // as the raw goo.
                    mat_properties.Add(param.Name, GhCasting.UnwrapNewtonsoftJsonObjects(goo));
                }
            }

            // Create name automatically if not provided
            if (!mat_properties.ContainsKey("Name") || String.IsNullOrEmpty(mat_properties["Name"].ToString()))
            {
                // Fallback chain: a non-empty nickname that differs from the default wins, then
                // the component's own Name if it is non-empty, then the instance GUID. For
                // example, a nickname renamed to "Floor" gives "Floor", while the untouched
                // "glTF2Material" falls through to Name.
                var componentNameFromNickname = (!string.IsNullOrEmpty(base.NickName) && base.NickName != DefaultNickName
                    ? base.NickName
                    : null) ?? (string.IsNullOrEmpty(this.Name)
                        ? null
                        : this.Name) ?? base.InstanceGuid.ToString();

                // The indexer is used instead of Add because a "Name" key may already exist with
                // empty text, and Add would throw on it.
                mat_properties["Name"] = new GH_String(componentNameFromNickname);
            }

            // CREATE MATERIAL 
            var material = GhMaterialFactory.CreateGltfV2MaterialFromGrasshopperParameterKvps(mat_properties, out var warnings, out var errors);
            // Errors are reported before warnings, and the material is still set on the output
            // whatever was reported.
            this.AddRuntimeMessages(errors);
            this.AddRuntimeMessages(warnings);

            // SET DATA
            DA.SetData(_idx_outp_material, new MaterialGoo(material));
        }

        protected override System.Drawing.Bitmap Icon => Resources.glTF2Material_24;

        /// <summary>
        /// Grasshopper matches saved instances to this class by this fixed GUID, so changing it
        /// would stop existing definitions from loading the component.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("AF9D484E-284F-462E-9E03-9552E159C53E"); }
        }
    }
}
