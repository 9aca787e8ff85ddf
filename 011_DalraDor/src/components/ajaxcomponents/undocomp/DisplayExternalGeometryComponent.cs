/*
 * Displays geometry whose main input is read as a URL, such as an external glTF file, and adds an
 * optional material input as a data tree. Solving first checks that the material data is a single
 * branch and warns if it has more. It then hands all the display work to the base component.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using System;
using System.Collections.Generic;
using ElviDex.Public.Grasshopper.Components;

namespace DalraDor
{
    public class ElviDexDisplayExternalGeometryComponent : ElviDexDisplayGeometryBase
    {
        private int _idx_inp_material;

        #region init

        public ElviDexDisplayExternalGeometryComponent() : base(GhInputComponentNames.GH_INPUT_COMPONENT_DISPLAY_EXTERNAL_GEOMETRY_NAME, GhInputComponentNames.GH_INPUT_COMPONENT_DISPLAY_EXTERNAL_GEOMETRY_NICKNAME, GhInputComponentNames.GH_INPUT_COMPONENT_DISPLAY_EXTERNAL_GEOMETRY_DESCRIPTION)
        {

        }

        #endregion

        #region inputoutputhandling

        protected override bool MainInputIsUrl => true;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            base.RegisterInputParams(pManager);

            // The index is stored so SolveInstance reads the material tree from the right input
            // position.
            _idx_inp_material = pManager.AddGenericParameter("ElviDexMaterial", "M", $"Optional ElviDex material.\nIgnored if the external glTF file contains embedded materials.", GH_ParamAccess.tree);
        }

        #endregion

        #region GH ide

        protected override System.Drawing.Bitmap Icon => Properties.Resources.Display_External_24;

        public override Guid ComponentGuid => GhOutputStaticComponentIds.ELVIDEX_DISPLAY_EXTERNAL_GEOMETRY_COMPONENT_ID;

        #endregion

        #region computing

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // One branch with several materials passes without a warning; two or more branches
            // warn, and solving still goes on to the base.
            if (
                DA.GetDataTree(_idx_inp_material, out Grasshopper.Kernel.Data.GH_Structure<IGH_Goo> iGhooTree)
                && iGhooTree.PathCount > 1
                )
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Parameter M ({GhInputComponentParamNames.GH_INPUT_COMPONENT_PARAM_MATERIAL}) does not support tree data. Supply a single material or a list of materials. List items will be matched to branches of Geometry.");
            }

            base.SolveInstance(DA);
        }

        #endregion
    }

}
