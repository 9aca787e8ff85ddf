/*
 * Builds a scaling animation from a plane and three per-axis scale factors, and outputs it wrapped
 * in an SdAnimationGoo. SolveInstanceBase supplies the animation object first, and a null result
 * stops the solve with no output. Only the plane's origin is stored, as "pivot". The three factors
 * are stored together as the tuple "scalingVector".
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ElviDex.Public.Grasshopper.Goos;
using ElviDex.Public.Misc;

namespace DalraDor.Animation
{
    public class SdAnimationScalingComponent : SdAnimationComponentBase
    {

        /// <summary>
        /// Input indices are captured at registration and used by SolveInstance to read each value.
        /// </summary>
        private int _idx_inp_plane;
        private int _idx_inp_scale_x;
        private int _idx_inp_scale_y;
        private int _idx_inp_scale_z;

        public SdAnimationScalingComponent() :
            base("Scaling Animation", "ScaleAnim", "Define a scaling animation object.")
        {
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            _idx_inp_plane = pManager.AddPlaneParameter(
                "Plane", 
                "P", 
                "", 
                GH_ParamAccess.item,
                Plane.WorldXY);
            _idx_inp_scale_x = pManager.AddNumberParameter(
                "Scale X", 
                "X", 
                "", 
                GH_ParamAccess.item,
                1.0);
            _idx_inp_scale_y = pManager.AddNumberParameter(
                "Scale Y",
                "Y",
                "",
                GH_ParamAccess.item,
                1.0);
            _idx_inp_scale_z = pManager.AddNumberParameter(
                "Scale Z",
                "Z",
                "",
                GH_ParamAccess.item,
                1.0);
            // The base inputs come after Plane and the three scale inputs in the parameter list.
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

            // Only Origin is used below, so the plane's X, Y and Z axis directions have no effect
            // on the stored animation.
            Plane plane = Plane.WorldXY;
            DA.GetData(_idx_inp_plane, ref plane);
            anim.AddProperty(anim.PropertyFactory.Object(
                "pivot",
                (plane.Origin.X, plane.Origin.Y, plane.Origin.Z)));

            // Each factor defaults to 1, which leaves that axis unscaled. For example, X = 2 with
            // Y and Z left unconnected gives (2, 1, 1).
            double sx = 1, sy = 1, sz = 1;
            DA.GetData(_idx_inp_scale_x, ref sx);
            DA.GetData(_idx_inp_scale_y, ref sy);
            DA.GetData(_idx_inp_scale_z, ref sz);
            // The three factors are stored as one tuple in X, Y, Z order.
            anim.AddProperty(anim.PropertyFactory.Object(
                "scalingVector",
                (sx, sy, sz)));

            // The result goes to the animation output slot registered by the base class.
            DA.SetData(_idx_outp_animation, new SdAnimationGoo(anim));
        }

        protected override System.Drawing.Bitmap Icon
        {
            get => Properties.Resources.ScaleAnim_24;
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("73FDF4CE-CF89-4A60-9008-CB1EE11BAA59"); }
        }
    }
}
