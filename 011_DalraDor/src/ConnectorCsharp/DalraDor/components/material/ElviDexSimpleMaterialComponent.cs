/*
 * A Grasshopper component that defines a preset material from a colour and an integer material
 * index. Both inputs have defaults, so each solve normally gathers both values under the keys
 * "Color" and "MaterialIndex". It then adds a "Name" entry from the nickname or instance GUID and
 * passes the dictionary to GhMaterialFactory.CreateFromGrasshopperParameterKvps. Values are stored
 * as received, without the JSON unwrapping used by the other material components.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using DalraDor.Properties;
using ElviDex.Public.Material;
using Grasshopper.Kernel.Types;
using ElviDex.Public.Grasshopper.Goos;
using ElviDex.Public.Grasshopper.Parameters;
using static ElviDex.Public.Grasshopper.Utils.IocContainer;

namespace DalraDor
{
    /// <summary>
    /// This component defines a material from a preset, selected by the material index,
    /// and a main color which can be defined by the user.
    /// </summary>
    public class ElviDexSimpleMaterialComponent : GH_Component
    {
        private int _idx_inp_color;
        /// <summary>
        /// Slot indexes in registration order; SolveInstance reads inputs by loop position instead.
        /// </summary>
        private int _idx_inp_material_index;

        /// <summary>
        /// Default nickname, used to detect whether the user renamed the component.
        /// </summary>
        private readonly string DefaultNickName;

        public ElviDexSimpleMaterialComponent()
          : base("​​​​​​​​​​Preset Material",
              "PresetMaterial",
              "Choose from predefined material properties for displaying geometry in the ElviDex viewer.",
              "ElviDex",
              "​​​​​​​​​Display")
        {
            DefaultNickName = base.NickName;
        }

        public override bool IsPreviewCapable => false;

        public override GH_Exposure Exposure => GH_Exposure.tertiary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            _idx_inp_color = pManager.AddColourParameter("Color", "C", "Material color", GH_ParamAccess.item, System.Drawing.Color.White);
            pManager[_idx_inp_color].Optional = true;

            // The default index is 1, and no range or family check happens here; the integer goes
            // to the factory unchanged.
            _idx_inp_material_index = pManager.AddIntegerParameter("MaterialIndex", "M", "Material families include: 100 (Basic), 200 (Plastic), 300 (Metal), 400 (Glass). " + Environment.NewLine +
                "Check out www.elvidex.com for more materials.", GH_ParamAccess.item, 1);
            pManager[_idx_inp_material_index].Optional = true;
        }

        int _idx_outp_material;

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // List access, though a single material item is set per solve.
            _idx_outp_material = pManager.AddParameter(new MaterialParam(), "Material", "M", "ElviDexMaterial, connect this to a ElviDexDisplayGeometry or ElviDexDisplayExternalGeometry component.", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // COLLECT DATA 
            var mat_properties = new Dictionary<string, IGH_Goo>();
            for (var i = 0; i < Params.Input.Count; i++)
            {
                var param = Params.Input[i];
                IGH_Goo goo = null;
                if (DA.GetData(i, ref goo))
                {
                    // Stored as the raw goo, unlike the other material components, which unwrap
                    // values first.
                    mat_properties.Add(param.Name, goo);
                }
            }

            // Set name to nickname for unity
            string materialname = (!string.IsNullOrEmpty(base.NickName) && base.NickName != DefaultNickName
                ? base.NickName
                : null);
            // A nickname that is empty or unchanged falls back to the instance GUID, so every
            // solve has a non-empty name.
            materialname = (string.IsNullOrEmpty(materialname)
                ? base.InstanceGuid.ToString()
                : materialname);
            // There is no "Name" input, so this condition always holds and the entry is always
            // added.
            if (materialname != null && !mat_properties.ContainsKey("Name"))
            {
                mat_properties.Add("Name", new GH_String(materialname));
            }

            // CREATE SimpleMaterial
            var sMat = GhMaterialFactory.CreateFromGrasshopperParameterKvps(mat_properties);

            // SET DATA 
            DA.SetData(_idx_outp_material, new MaterialGoo(sMat));
        }

        protected override System.Drawing.Bitmap Icon => Resources.SimpleMaterial_24;

        public override Guid ComponentGuid
        {
            get { return new Guid("90B3AFEF-630C-4932-A143-938E8B7BA55B"); }
        }
    }
}
