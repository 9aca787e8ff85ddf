/*
 * Adds a material input to the geometry display component and checks its shape before the
 * inherited solve runs. The material tree is read only to count its branches: more than one branch
 * raises a warning, yet solving always continues into the base class, which gets the same data
 * access object.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Grasshopper.Kernel.Data;
using System.Drawing;
using System.Runtime.InteropServices;
using Grasshopper.Kernel.Types;
using Grasshopper.GUI;
using Grasshopper.Kernel.Attributes;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel.Special;
using ElviDex;
using ElviDex.Public.Misc;
using ElviDex.Public.Rhino;
using ElviDex.Public.Rhino.Import;
using ElviDex.Public.Aws.InstanceInfo;

namespace DalraDor
{
    public class ElviDexDisplayGeometryComponent : ElviDexDisplayGeometryBase
    {
        public ElviDexDisplayGeometryComponent()
            : base("\u200B\u200B\u200B\u200B\u200B\u200B\u200BElviDexDisplayGeometry", "SDDisplayGeometry", "Display geometry in ElviDex's viewer.\n\nChange the nickname of this component to create a named output, which can be used in ElviDex's viewer API.")
        {
        }

        /// <summary>
        /// Stays -1 until RegisterInputParams runs. After that it holds the index the manager
        /// assigned to the M input.
        /// </summary>
        int _idx_inp_material = -1;
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // Base inputs are registered first, so the material input comes after them and its
            // index depends on how many inputs the base adds.
            base.RegisterInputParams(pManager);
            _idx_inp_material = pManager.AddGenericParameter("ElviDexMaterial", "M", "Connect one of the ElviDex material components, or a Grasshopper material component.", GH_ParamAccess.tree);
        }

        protected override Bitmap Icon
        {
            get
            {
                return Properties.Resources.sd_display_24x24;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{67D76570-F864-485B-BB22-373D1FB1B62C}"); }
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_Structure<IGH_Goo> material;
            if (DA.GetDataTree(_idx_inp_material, out material))
            {
                // PathCount counts branches, so a plain list in one branch passes. A tree with
                // branches {0} and {1} gives 2 and raises the warning.
                if (material.PathCount > 1)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Parameter M (ElviDexMaterial) does not support tree data. Supply a single material or a list of materials. List items will be matched to branches of Geometry.");
            }

            base.SolveInstance(DA);
        }
    }
}
