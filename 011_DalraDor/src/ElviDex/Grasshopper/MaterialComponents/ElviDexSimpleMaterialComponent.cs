/*
 * Produces a material from a color and an integer material index, by the same route as the legacy
 * material component. Each input that yields data is stored under its parameter Name, and the
 * dictionary goes to the factory exposed by SdForGhIocContainer. Both inputs have defaults, white
 * and 1, so even an unconnected component passes two entries to the factory.
 */
using System;
using System.Collections.Generic;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

using Rhino.Geometry;
using System.Drawing;
using DalraDor.Properties;
using ElviDex.Public.Grasshopper.Parameters;
using ElviDex.Public.Grasshopper.Components;
using ElviDex.Public.Material;

namespace DalraDor
{
    [Obsolete("This component is obsolete. Please create a new SDSimpleMaterial component from the ElviDex tab.", false)]
    public class OBSOLETE_20210119_ElviDexSimpleMaterialComponent : GH_Component
    {
        int _idx_inp_color;
        int _idx_inp_material_index;
        int _idx_outp_material;
        
        public OBSOLETE_20210119_ElviDexSimpleMaterialComponent()
            : base("\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200BPreset Material", "SDSimpleMaterial", "Choose from predefined material properties for displaying geometry in the ElviDex viewer.", "ElviDex", "\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200BDisplay")
        {
        }

        public override bool IsPreviewCapable
        {
            get { return false; }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Because both inputs have defaults, GetData succeeds for each of them even when
            // nothing is wired.
            _idx_inp_color = pManager.AddColourParameter("Color", "C", "Material color", GH_ParamAccess.item, System.Drawing.Color.White);
            pManager[_idx_inp_color].Optional = true;
            // The integer reaches the factory under the key MaterialIndex, and the factory decides
            // which preset an index selects.
            _idx_inp_material_index = pManager.AddIntegerParameter("MaterialIndex", "M", $"Material families include: 100 (Basic), 200 (Plastic), 300 (Metal), 400 (Glass). {Environment.NewLine}Check out www.elvidex.com for more materials.", GH_ParamAccess.item, 1);
            pManager[_idx_inp_material_index].Optional = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            _idx_outp_material = pManager.AddGenericParameter("Material", "M", "ElviDexMaterial, connect this to a ElviDexDisplayGeometry or ElviDexDisplayExternalGeometry component.", GH_ParamAccess.list);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
#pragma warning disable 0618
            Dictionary<string, IGH_Goo> param_name_to_goo_dict = new Dictionary<string, IGH_Goo>();
            // Keys are parameter Names, so renaming an input changes what the factory receives.
            for (int i = 0; i < Params.Input.Count; i++)
            {
                IGH_Param param = Params.Input[i];
                IGH_Goo goo_input = null;
                bool success = DA.GetData<IGH_Goo>(i, ref goo_input);
                if (success)
                    param_name_to_goo_dict.Add(param.Name, goo_input);
            }

            // The factory builds the material from the collected pairs, and it is emitted
            // unchanged.
            IMaterial kvp = SdForGhIocContainer.GhMaterialFactory.CreateFromGrasshopperParameterKvps(param_name_to_goo_dict);

            DA.SetData(_idx_outp_material, kvp);
#pragma warning restore 0618
        }
        protected override Bitmap Icon
        {
            get
            {
                return Resources.sd_material_bas_24x24;
            }
        }
        public override Guid ComponentGuid
        {
            // The Guid constructor accepts this braced form as well as the bare form used by the
            // other components.
            get { return new Guid("{9E627DC9-B836-417B-8E34-5F1A8259FC83}"); }
        }
        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.hidden; // display this obsolete component only when it exists, in order to support old legacy files
            }
        }
    }
}
