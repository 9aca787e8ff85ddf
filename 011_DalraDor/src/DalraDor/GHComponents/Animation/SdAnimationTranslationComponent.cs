/*
 * Builds a translation animation from a single movement vector and outputs it wrapped in an
 * SdAnimationGoo. SolveInstanceBase runs first, and the solve stops with no output if it returns
 * null. The vector is stored as an (X, Y, Z) tuple under "translationVector".
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ElviDex.Public.Grasshopper.Goos;
using ElviDex.Public.Misc;

namespace DalraDor.Animation
{
    public class SdAnimationTranslationComponent : SdAnimationComponentBase
    {

        private int _idx_inp_movement;

        public SdAnimationTranslationComponent() :
            base("Move Animation", "MoveAnim", "Define a translation animation object.")
        {
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager) 
        {
            // The default movement is 10 units along Z.
            _idx_inp_movement = pManager.AddVectorParameter(
                "Movement",
                "T",
                "", 
                GH_ParamAccess.item,
                new Vector3d(0, 0, 10));
            // The base inputs follow Movement, so Movement holds the first input index.
            base.RegisterInputParams(pManager);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            base.RegisterOutputParams(pManager);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var anim = SolveInstanceBase(DA);
            if (anim == null)
                return;

            // This zero vector survives only if GetData reads nothing. A connected or defaulted
            // input overwrites it.
            Vector3d translationVector = new Vector3d(0,0,0);
            DA.GetData(_idx_inp_movement, ref translationVector);
            // The Vector3d is flattened to a three-double tuple before being added as a property.
            anim.AddProperty(anim.PropertyFactory.Object(
                "translationVector",
                (translationVector.X, translationVector.Y, translationVector.Z)));

            DA.SetData(_idx_outp_animation, new SdAnimationGoo(anim));
        }

        protected override System.Drawing.Bitmap Icon
        {
            get => Properties.Resources.TranslateAnim_24;
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("606A5A6C-6834-4FBC-BBAD-52D52FFBE6B6"); }
        }
    }
}
